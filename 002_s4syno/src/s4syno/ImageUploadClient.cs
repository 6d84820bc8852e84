namespace s4syno
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;

    using s4sy;

    using s4ut;

    /// <summary>
    /// The image upload client.
    /// </summary>
    public class ImageUploadClient : IImageStoreClient
    {
        /// <summary>
        /// The bundle name default value.
        /// </summary>
        private const string BundleNameDefaultValue = "Nameless";

        /// <summary>
        /// The connection string.
        /// </summary>
        private readonly string connectionString;

        /// <summary>
        /// The database name.
        /// </summary>
        private readonly string databaseName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageUploadClient"/> class.
        /// </summary>
        /// <param name="connectionSettings">
        /// The connection settings.
        /// </param>
        public ImageUploadClient(IConnectionSettings connectionSettings)
        {
            // The null check comes first because the next two lines read from the settings object.
            ArgumentChecks.RefNonnull(connectionSettings, nameof(connectionSettings));

            this.connectionString = connectionSettings.ConnectionString;
            this.databaseName = connectionSettings.DatabaseName;
        }

        /// <summary>
        /// The upload image.
        /// </summary>
        /// <param name="image">
        /// The image.
        /// </param>
        /// <param name="format">
        /// The format.
        /// </param>
        /// <param name="bundleName">
        /// The bundle name.
        /// </param>
        /// <param name="blobIds">
        /// The blob ids.
        /// </param>
        /// <returns>
        /// The <see cref="IPackageImage"/>.
        /// </returns>
        public IPackageImage UploadImage(
            Image image,
            ImageFormat format,
            string bundleName = "",
            IEnumerable<string> blobIds = null)
        {
            // A null list becomes an empty array, so the record never receives null blob ids.
            blobIds = blobIds ?? new string[0];
            // Null, empty or whitespace-only names all become "Nameless", so a record always has a
            // non-blank bundle name.
            bundleName = string.IsNullOrWhiteSpace(bundleName) ? BundleNameDefaultValue : bundleName;

            // The trailing null is passed in the last constructor position of the record. The
            // connection string and database name are passed through so the record can reach the
            // store itself.
            return new ImageRecord(
                image,
                format,
                bundleName,
                blobIds,
                this.connectionString,
                this.databaseName,
                null);
        }
    }
}
