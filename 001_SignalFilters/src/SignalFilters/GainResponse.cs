/*
 * Turns a first- or second-order attenuation polynomial into a complex response by taking one
 * minus its normal and inverted evaluations, then scaling the result about one by a ripple given
 * in dB.
 */
using System;
using System.Numerics;
using SignalCore;

namespace SignalFilters
{
    internal class GainResponse : IResponseModel
    {
        private readonly int _filterDegree;
        private readonly double _filterCutOffFrequency;
        private readonly double _epsilonRipple;
        private readonly double _gd;


        public GainResponse(int order, double groupDelay, double cutOffFrequency, double ripple)
        {
            _filterDegree = order;
            _gd = groupDelay;
            _filterCutOffFrequency = cutOffFrequency;
            _epsilonRipple = ripple;
        }

        /// <summary>
        /// Returns a complex typed C# array containing the complex frequency response.
        /// </summary>
        /// <returns>The complex frequency response.</returns>
        public Complex[] Evaluate(double[] frequencies)
        {
            const double frequency = 1;
            // The cutoff field fills the ripple slot, so orders other than 1 get the coefficients
            // 1, 1/cutoff, 1, while order 1 gets 1, 1.
            var poly = FilterDesign.GetCoefficientsByKind(ResponseKind.Attenuation, _filterDegree, _filterCutOffFrequency);
            var delayed = FilterDesign.ComputeDifference(frequencies, poly, frequency, _gd);
            // This converts dB to a linear amplitude: 20 dB gives 10, so ApplyBlend maps each x to
            // 9x + 1, and 0 dB makes every value 1.
            var txrxLossFactorDb = Math.Pow(10, _epsilonRipple / 20d);
            FilterDesign.ApplyBlend(delayed, txrxLossFactorDb);
            return delayed;
        }
    }
}
