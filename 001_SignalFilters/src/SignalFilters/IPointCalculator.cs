using System; using cm = System.Runtime.CompilerServices; using kd = System.Diagnostics;
using System.Threading.Tasks; using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using Serialization;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the operational members of a mono-recursive order filter.
    /// </summary>
    public interface IPointCalculator
    {
        /// <summary>
        /// Requests the first order (IIR) filter instance, based on supplied cut off frequency.
        /// </summary>
        /// <param name="filterCutOffFrequency">The filter cut off frequency.</param>
        /// <returns>The instance of the requested, mono-recursive, single biquad instance.</returns>
        UnwrappedAmplitudePhase ComputePoint(double filterCutOffFrequency);
        
    }
}
