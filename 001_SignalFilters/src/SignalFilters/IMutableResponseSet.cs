using System;
using System.Collections.Generic;
using System.Numerics;
using SignalCore;

namespace SignalFilters
{
    /// <summary>
    /// Defines the data set, which results of the filtering process, undertaken by a filter group delay (& filter type) request.
    /// </summary>
    /// <typeparam name="T">The data type of the request.</typeparam>
    public interface IMutableResponseSet<T> : System.Collections.Generic.IReadOnlyCollection<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Gets or sets the complex typed data point, of a particular frequency index.
        /// </summary>
        /// <value>The complex typed data point, of a particular frequency index.</value>
        [System.Runtime.CompilerServices.IndexerName("Value")]
        T this[int frequencyIndex] { get; set; }
        /// <summary>
        /// Gets or sets the complex typed data point, of a particular frequency.
        /// </summary>
        /// <value>The complex typed data point, of a particular frequency.</value>
        [System.Runtime.CompilerServices.IndexerName("Value")]
        T this[double frequency] { get; set; }
        /// <summary>
        ///     Gets the calibrated frequencies, for which the results were calculated.
        /// </summary>
        /// <value>Calibrated frequencies, for which the results were calculated.</value>
        IFrequencyList Frequencies { get; }
        /// <summary>
        /// Maps a frequency to its position in Frequencies, which the integer indexer also uses.
        /// </summary>
        int IndexOf(double frequency);
        /// <summary>
        /// Raised with the frequency index of an entry after it changes, so listeners can update
        /// only that point.
        /// </summary>
        event System.Action<int> Changed;
    }
}
