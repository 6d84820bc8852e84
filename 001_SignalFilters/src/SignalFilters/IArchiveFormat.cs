using System.IO;

namespace SignalFilters
{
    /// <summary>
    ///     Defines the operational members of a linear axis in 2D-decriptor mode.
    /// </summary>
    public interface IArchiveFormat
    {
        /// <summary>
        /// Checks whether the supplied stream holds content this format supports.
        /// </summary>
        bool Detect(Stream stream);

        /// <summary>
        ///     Gets the recommended first part of a file name extension.
        /// </summary>
        /// <value>The file's first file name extension part.</value>
        string Name { get; }
        string Path { get; }
        string Extension { get; }

        /// <summary>
        /// The major and minor numbers of the archive format version.
        /// </summary>
        int Major { get; }
        int Minor { get; }
        /// <summary>
        /// These flags report whether Read and Store are supported.
        /// </summary>
        bool Readable { get; }
        bool Writable { get; }

        /// <summary>
        /// Stores the filter description at the specified path.
        /// </summary>
        void Store(string path, FilterDescription description);

        /// <summary>
        /// Reads a filter description from the specified path.
        /// </summary>
        void Read(string path, out FilterDescription description);
    }
}
