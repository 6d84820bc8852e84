using System.Numerics;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    /// Evaluates the prototype with normal polarity, tau = delay*f/fc, so the response at f = 0 is
    /// exactly 1.
    /// </summary>
    internal class DirectResponse : IResponseModel
    {
        private readonly ResponseKind _filterType;
        private readonly Sequence _filterDegree;
        private readonly int _filterDegreeParameters;
        private readonly double _filterCutOffFrequency;

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectResponse"/> class.
        /// </summary>
        /// <param name="kind">The filter type.</param>
        /// <param name="sequence">The filter variant.</param>
        /// <param name="order">The filter degree.</param>
        /// <param name="cutOffFrequency">The normalized filter cutoff frequency.</param>
        public DirectResponse(ResponseKind kind, Sequence sequence, int order, double cutOffFrequency)
        {
            _filterType = kind;
            _filterDegree = sequence;
            _filterDegreeParameters = order;
            _filterCutOffFrequency = cutOffFrequency;
        }
        /// <summary>
        /// Computes the complex frequency response.
        /// </summary>
        /// <returns>A complex vector containing the resulting complex frequency response.</returns>
        public Complex[] Evaluate(double[] frequencies)
        {
            // The average delay comes from the kind, the variant and the order. For Phase, orders
            // outside 1 to 8 throw.
            var groupDelay = FilterDesign.GetKindValue(_filterType, _filterDegree, _filterDegreeParameters);
            var polynomial = FilterDesign.GetCoefficientsByKind(_filterType, _filterDegreeParameters, 1);
            // The cut-off frequency is passed in the cutOffFrequency slot, and the group delay
            // scales the imaginary argument.
            var besselCoefficients = FilterDesign.EvaluateTransfer(polynomial, frequencies, _filterCutOffFrequency, groupDelay, false);
            if (_filterType == ResponseKind.GroupDelay)
            {
                for (var i = 0; i < besselCoefficients.Length; i++)
                {
                    // For GroupDelay the response is squared, since FilterDesign built the
                    // polynomial for half the order.
                    besselCoefficients[i] = besselCoefficients[i] * besselCoefficients[i];
                }
            }
            return besselCoefficients;
        }
    }
}
