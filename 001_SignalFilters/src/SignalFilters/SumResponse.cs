/*
 * Sums two evaluations of the attenuation polynomial, weighting the normal-polarity one by a sign
 * that depends on the order and the inverted-polarity one by the ripple as a linear amplitude.
 * GainSumResponse applies the same two weights the other way round.
 */
using System;
using System.Linq;
using System.Numerics;
using SignalCore;

namespace SignalFilters
{
    internal class SumResponse : IResponseModel
    {
        private readonly int _filterDegree;
        private readonly double _filterCutOffFrequency;
        private readonly double _epsilonRipple;
        private readonly double _groupDelay;

        /// <summary>
        /// With these defaults the polynomial is 1, 1, 1, so H(s) = 1/(1 + s + s²), and the output
        /// is −H(j·f/1000) + 3.162·H(−j·1000/f).
        /// </summary>
        public SumResponse(int order = 2, double groupDelay = 1000, double cutOffFrequency = 1, double ripple = 10)
        {
            _filterDegree = order;
            _groupDelay = groupDelay;
            _filterCutOffFrequency = cutOffFrequency;
            _epsilonRipple = ripple;
        }
        /// <summary>
        ///     Returns a complex typed C# array containing the complex frequency response.
        /// </summary>
        /// <returns>The complex frequency response.</returns>
        public Complex[] Evaluate(double[] frequencies)
        {
            const double ßractual = 1;
            double[] poly = FilterDesign.GetCoefficientsByKind(ResponseKind.Attenuation, _filterDegree, _filterCutOffFrequency);
            var ToDb10Factor = Math.Pow(10, _epsilonRipple / 20);
            var GainFactor = _filterDegree == 2 ? -1 : +1;
            // _groupDelay fills the cutoff slot and ßractual fills the delay slot, so the normal
            // argument is j·f/_groupDelay.
            var positiveDelayMinusTwo = FilterDesign.EvaluateTransfer(poly, frequencies, _groupDelay, ßractual, false).Select(n => n * GainFactor);
            var negativeDelayMinusTwo = FilterDesign.EvaluateTransfer(poly, frequencies, _groupDelay, ßractual, true).Select(n => n * ToDb10Factor);
            return positiveDelayMinusTwo.Zip(negativeDelayMinusTwo, (inp, bal) => inp + bal).ToArray();
        }
    }
}
