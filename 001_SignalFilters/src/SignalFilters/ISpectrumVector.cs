using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using s4ut;
using Serialization;
using System.Numerics;

namespace SignalFilters
{
    /// <summary>
    /// Defines the very basic data set of a GD (& filter type) request.
    /// </summary>
    public interface ISpectrumVector
    {
        /// <summary>
        /// Gets the calibrated frequencies, the output is calculated at.
        /// </summary>
        /// <value>The calibrated frequencies.</value>
        IFrequencyList Frequencies { get; }
        /// <summary>
        /// Gets the number of elements.
        /// </summary>
        /// <value>The number of elements.</value>
        int Count { get; }
        /// <summary>
        /// Requests the DGD filter configuration, based on the supplied index.
        /// </summary>
        /// <value>The filter configuration.</value>
        [System.Runtime.CompilerServices.IndexerName("Spectrum")]
        UnwrappedAmplitudePhase this[int i] { get; set; }
    }

}
