using System.Collections.Generic;
using s4ut;

namespace SignalFilters
{
    /// <summary>
    /// Defines the member layout of a stored file.
    /// </summary>
    public interface IRecordStore
    {
        /// <summary>
        /// Gets the file name.
        /// </summary>
        /// <value>file name.</value>
        string Key { get; }
        /// <summary>
        /// Gets the file directory.
        /// </summary>
        /// <value>file directory.</value>
        string Label { get; }
        /// <summary>
        /// Gets the horizontal resolution of the file.
        /// </summary>
        /// <value>horizontal file resolution.</value>
        int Minimum { get; }
        /// <summary>
        /// Gets the vertical resolution of the file.
        /// </summary>
        /// <value>vertical file resolution.</value>
        int Maximum { get; }
        /// <summary>
        /// Saves the file within the specified directory.
        /// </summary>
        /// <param name="directory">The directory, where the file is stored at. It must end with a trailing slash on Linux environments.</param>
        /// <param name="imageData">The two dimensional data.</param>
        /// <param name="imageDataRanges">The data ranges.</param>
        void Store(string directory, System.Collections.Generic.ICollection<ImpulseResponse> imageData, ResponseLabels imageDataRanges);
        /// <summary>
        /// Loads the file from the specified directory.
        /// </summary>
        /// <param name="directory">The directory, where the file is stored at. It must end with a trailing slash on Linux environments.</param>
        /// <returns>Returns a collection with the two dimensional data to further process and analyse.</returns>
        System.Collections.Generic.ICollection<ImpulseResponse> Load(string directory);
    }
}
