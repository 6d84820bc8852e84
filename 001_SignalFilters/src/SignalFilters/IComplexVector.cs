using ncc = System.Collections.Concurrent; using nc = System.Collections.Generic; using nl = System.Linq; using sc = System.ComponentModel;
using s4ut;
using Serialization;
using System.Numerics;

namespace SignalFilters
{
    /// <summary>
    /// Defines a data structure to hold the complex filter response.
    /// </summary>
    public interface IComplexVector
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
        /// Requests the complex frequency response, based on the supplied index.
        /// </summary>
        /// <value>The complex frequency response.</value>
        [System.Runtime.CompilerServices.IndexerName("Response")]
        Complex this[int i] { get; set; }
    }

}
