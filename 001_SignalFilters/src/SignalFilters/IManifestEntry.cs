using System.Collections.Generic;

namespace SignalFilters
{
    /// <summary>
    /// Defines the rather simple data set of a single file header category.
    /// </summary>
    public interface IManifestEntry
    {
        /// <summary>
        /// Gets the file header category.
        /// </summary>
        /// <value>The file header category.</value>
        string Identifier { get; }
        /// <summary>
        /// Gets the serialized content of a file header category.
        /// </summary>
        /// <value>The serialized content of a file header category.</value>
        string Category { get; }
        /// <summary>
        /// Holds the extra key-value attributes of one header category. Keys are unique, as
        /// IDictionary requires.
        /// </summary>
        IDictionary<string, string> Attributes { get; }
    }
}
