using System.Collections.Generic;

namespace SignalFilters
{
    /// <summary>
    /// Defines a rather simple member layout of an optional file header class.
    /// </summary>
    public interface IManifest
    {
        /// <summary>
        /// Gets the file header subject.
        /// </summary>
        /// <value>The file header subject.</value>
        string Name { get; }
        /// <summary>
        /// Gets the file header creation date.
        /// </summary>
        /// <value>The file header creation date.</value>
        string Title { get; }
        /// <summary>
        /// Gets the file header time of creation.
        /// </summary>
        /// <value>The file header time of creation.</value>
        string Description { get; }
        /// <summary>
        /// Gets the file header arbitrary entries.
        /// </summary>
        /// <value>The file header arbitrary entries.</value>
        IEnumerable<IManifestEntry> Entries { get; }
    }
}
