using System;
using System.Numerics;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    ///     Class that creates a response of specified group delay and order, scaled by a loss factor in dB.
    /// </summary>
    internal class ScaledResponse : IResponseModel
    {
        /// <summary>
        /// A negative ripple takes the reciprocal branch, and zero or a positive ripple takes the
        /// ApplyBlend branch.
        /// </summary>
        private readonly int _filterDegree;
        private readonly double _filterCutOffFrequency;
        private readonly double _epsilonRipple;
        private readonly double _gd;

        public ScaledResponse(int order, double groupDelay, double cutOffFrequency, double ripple)
        {
            _filterDegree = order;
            _gd = groupDelay;
            _filterCutOffFrequency = cutOffFrequency;
            _epsilonRipple = ripple;
        }

        /// <summary>
        /// Calculates the frequency response and returns it as a complex vector.
        /// </summary>
        /// <param name="frequencies">The vector of frequencies.</param>
        public Complex[] Evaluate(double[] frequencies)
        {
            const double frequency = 1;
            var poly = FilterDesign.GetCoefficientsByKind(ResponseKind.Attenuation, _filterDegree, _filterCutOffFrequency);
            Complex[] delayed = FilterDesign.ComputeDifference(frequencies, poly, frequency, _gd);
            if (_epsilonRipple < 0)
            {
                // Negating the ripple makes the factor at least 1. Example: -6 dB gives about
                // 1.995.
                var reflectiveLossFactorDb = Math.Pow(10, -_epsilonRipple / 20);
                for (var i = 0; i < delayed.Length; i++)
                {
                    // This is the reciprocal of the blend. An entry where (k-1)*d equals -1
                    // divides by zero.
                    delayed[i] = 1 / (((Complex)reflectiveLossFactorDb - 1) * delayed[i] + 1);
                }
            }
            else
            {
                var txrxLossFactorDb = Math.Pow(10, _epsilonRipple / 20);
                // Same blend as GainResponse, so a ripple of exactly 0 makes every entry 1.
                FilterDesign.ApplyBlend(delayed, txrxLossFactorDb);
            }
            return delayed;
        }
    }
}
