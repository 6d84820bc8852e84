using System.Numerics;

namespace SignalFilters
{
    /// <summary>
    /// Defines a rather unspecific member layout of a two dimensional data grid.
    /// </summary>
    public interface IDataGrid
    {
        /// <summary>
        /// Gets an element of the 2D-array with the supplied index.
        /// </summary>
        /// <value>The element with the supplied index.</value>
        [System.Runtime.CompilerServices.IndexerName("Element")]
        double this[int i] { get; }
        /// <summary>
        /// Gets the horizontal resolution of the two dimensional view frame.
        /// </summary>
        /// <value>horizontal resolution</value>
        int Count { get; }
        /// <summary>
        /// Gets the vertical resolution of the two dimensional view frame.
        /// </summary>
        /// <value>vertical resolution</value>
        int Capacity { get; }
    }
}
