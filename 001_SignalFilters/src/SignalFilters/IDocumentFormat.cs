using System.IO;


namespace SignalFilters
{
    /// <summary>
    ///     Defines the operational members of a linear axis in 1D-decriptor mode.
    /// </summary>
    public interface IDocumentFormat
    {
        /// <summary>
        ///     Checks the supplied binary content.
        /// </summary>
        /// <param name="stream">binary content.</param>
        /// <returns><c>true</c> if the content is supported; otherwise, <c>false</c>.</returns>
        bool Probe(Stream stream);

        /// <summary>
        ///     Gets the recommended first part of a file name extension.
        /// </summary>
        /// <value>The file's first file name extension part.</value>
        string Name { get; }
        /// <summary>
        /// Gets the path associated with this format.
        /// </summary>
        string Path { get; }
        /// <summary>
        /// Gets the file name extension used by this format.
        /// </summary>
        string Extension { get; }

        /// <summary>
        /// The major and minor numbers of the format version this implementation handles.
        /// </summary>
        int MajorVersion { get; }
        int MinorVersion { get; }
        /// <summary>
        /// These flags report whether Open and Save are supported for this format.
        /// </summary>
        bool CanRead { get; }
        bool CanWrite { get; }

        /// <summary>
        /// Saves the filter description to the specified path.
        /// </summary>
        void Save(string path, FilterDescription description);
        /// <summary>
        ///     Loads the linear axis file specified the specified path.
        /// </summary>
        /// <param name="path">The path, where the linear axis file is stored at.</param>
        /// <param name="description">The loaded content.</param>
        void Open(string path, out FilterDescription description);
    }
}
