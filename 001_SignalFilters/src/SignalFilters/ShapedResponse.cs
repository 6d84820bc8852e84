/*
 * Evaluates a prototype polynomial at inverted frequency. The kind, variant and order choose a
 * delay scale and a coefficient set, each frequency f becomes the argument −j·delay·cutoff/f, and
 * a GroupDelay-kind result is squared. The steps match DirectResponse, and only the polarity flag
 * differs.
 */
using System.Numerics;
using SignalCore;

namespace SignalFilters
{
    internal class ShapedResponse : IResponseModel
    {
        private readonly ResponseKind _filterType;
        private readonly Sequence _filterDegree;
        private readonly int _filterDegreeParameters;
        private readonly double _filterCutOffFrequency;

        public ShapedResponse(ResponseKind kind, Sequence sequence, int order, double cutOffFrequency)
        {
            _filterType = kind;
            _filterDegree = sequence;
            _filterDegreeParameters = order;
            _filterCutOffFrequency = cutOffFrequency;
        }

        /// <summary>
        ///     Computes the complex frequency response with inverted frequency polarity.
        /// </summary>
        /// <returns>A complex vector containing the resulting complex frequency response.</returns>
        public Complex[] Evaluate(double[] frequencies)
        {
            // For Phase, the value comes from a table keyed by orders 1 to 8, so any other order
            // throws KeyNotFoundException; Attenuation always yields 1.
            var groupDelay = FilterDesign.GetKindValue(_filterType, _filterDegree, _filterDegreeParameters);
            var polynomial = FilterDesign.GetCoefficientsByKind(_filterType, _filterDegreeParameters, 1);
            // A frequency of 0 makes the inverted argument divide by zero.
            var besselCoefficients = FilterDesign.EvaluateTransfer(polynomial, frequencies, _filterCutOffFrequency, groupDelay, true);
            if (_filterType == ResponseKind.GroupDelay)
            {
                for (var i = 0; i < besselCoefficients.Length; i++)
                {
                    // The GroupDelay polynomial has order/2 degree, and squaring it gives the
                    // product of two identical sections.
                    besselCoefficients[i] = besselCoefficients[i] * besselCoefficients[i];
                }
            }
            return besselCoefficients;
        }
    }
}
