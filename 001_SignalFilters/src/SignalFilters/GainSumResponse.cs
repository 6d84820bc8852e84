/*
 * Sums two evaluations of the attenuation polynomial: the normal-polarity one scaled by the ripple
 * as a linear amplitude, and the inverted-polarity one scaled by a sign that depends on the order.
 */
using System;
using System.Linq;
using System.Numerics;
using SignalCore;

namespace SignalFilters
{
    internal class GainSumResponse : IResponseModel
    {
        private readonly int _filterDegree;
        private readonly double _filterCutOffFrequency;
        private readonly double _gd;
        private readonly double _epsilonRipple;

        public GainSumResponse(int order, double groupDelay, double cutOffFrequency, double ripple)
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
            // Orders other than 1 give the coefficients 1, 1/cutoff, 1, and order 1 gives 1, 1.
            var poly = FilterDesign.GetCoefficientsByKind(ResponseKind.Attenuation, _filterDegree, _filterCutOffFrequency);
            var toDb13 = Math.Pow(10, _epsilonRipple / 20);
            // Order 2 subtracts the inverted term, and any other order, including 1 and 3, adds
            // it.
            var toDb20 = _filterDegree == 2 ? -1 : +1;
            // _gd fills the cutoff slot and 1 fills the delay slot, so the normal argument is
            // j·f/_gd and the inverted one is −j·_gd/f.
            var positiveDelayPlusOne = FilterDesign.EvaluateTransfer(poly, frequencies, _gd, frequency, false).Select(n => n * toDb13);
            var negativeDelayPlusOne = FilterDesign.EvaluateTransfer(poly, frequencies, _gd, frequency, true).Select(n => n * toDb20);
            return positiveDelayPlusOne.Zip(negativeDelayPlusOne, (inp, bal) => inp + bal).ToArray();
        }
    }
}
