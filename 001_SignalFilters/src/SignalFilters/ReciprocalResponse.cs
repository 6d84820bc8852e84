/*
 * Builds an all-pass response as the ratio of the kind's prototype polynomial, evaluated by
 * FilterDesign once with its group delay value and once with that value negated. For the
 * GroupDelay kind each ratio is then squared. The constructor only stores its arguments, so every
 * Evaluate call looks up the kind value and the coefficients again.
 */
using System.Linq;
using System.Numerics;

namespace SignalFilters
{
    /// <summary>
    /// The all-pass (group delay) model: P(-jx)/P(jx) of the prototype polynomial, unit magnitude and
    /// phase only; squared for the GroupDelay kind. The global copy's ReciprocalResponse, on
    /// <see cref="FilterDesign"/>.
    /// </summary>
    internal class ReciprocalResponse : IResponseModel
    {
        private readonly ResponseKind _filterType;
        private readonly Sequence _filterDegree;
        private readonly int _filterDegreeParameters;
        private readonly double _filterCutOffFrequency;
        private readonly double _ripple;

        public ReciprocalResponse(ResponseKind kind, Sequence sequence, int order, double cutOffFrequency, double ripple)
        {
            _filterType = kind;
            _filterDegree = sequence;
            _filterDegreeParameters = order;
            _filterCutOffFrequency = cutOffFrequency;
            _ripple = ripple;
        }

        public Complex[] Evaluate(double[] frequencies)
        {
            var groupDelay = FilterDesign.GetKindValue(_filterType, _filterDegree, _filterDegreeParameters);
            var polynomial = FilterDesign.GetCoefficientsByKind(_filterType, _filterDegreeParameters, _ripple);
            var response1 = FilterDesign.EvaluateTransfer(polynomial, frequencies, _filterCutOffFrequency, groupDelay, false);
            var response2 = FilterDesign.EvaluateTransfer(polynomial, frequencies, _filterCutOffFrequency, -groupDelay, false);
            // Zip divides the two results pair by pair and stops at the shorter array, giving one
            // quotient per pair.
            var response = response1.Zip(response2, (c1, c2) => c1 / c2).ToArray();

            if (_filterType != ResponseKind.GroupDelay)
            {
                return response;
            }

            for (var i = 0; i < response.Length; i++)
            {
                // Squaring multiplies magnitudes and doubles the phase, so e^(jθ) becomes e^(j2θ).
                response[i] = response[i] * response[i];
            }

            return response;
        }
    }
}
