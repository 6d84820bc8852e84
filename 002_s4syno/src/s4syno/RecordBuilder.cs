namespace s4syno
{
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Linq;

    using s4lo;

    using s4sy;

    using s4ut;

    /// <summary>
    /// The record builder.
    /// </summary>
    public class RecordBuilder : IRecordBuilderFactory
    {
        /// <summary>
        /// The connection settings.
        /// </summary>
        private readonly IConnectionSettings connectionSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordBuilder"/> class.
        /// </summary>
        /// <param name="connectionSettings">
        /// The connection settings.
        /// </param>
        public RecordBuilder(IConnectionSettings connectionSettings)
        {
            // Only the settings object is checked; its strings are read later, at each build.
            ArgumentChecks.RefNonnull(connectionSettings, nameof(connectionSettings));
            this.connectionSettings = connectionSettings;
        }

        /// <summary>
        /// The build record.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="manifest">
        /// The manifest.
        /// </param>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <param name="dataType">
        /// The data type.
        /// </param>
        /// <param name="creator">
        /// The creator.
        /// </param>
        /// <param name="description">
        /// The description.
        /// </param>
        /// <param name="tags">
        /// The tags.
        /// </param>
        /// <param name="flags">
        /// The flags.
        /// </param>
        /// <param name="dependencies">
        /// The dependencies.
        /// </param>
        /// <param name="images">
        /// The images.
        /// </param>
        /// <returns>
        /// The <see cref="IRecord"/>.
        /// </returns>
        public IRecord BuildRecord(
            string id,
            ISaveableEntity manifest,
            string name,
            string version,
            DataTypeBase dataType,
            string creator,
            string description,
            IEnumerable<string> tags,
            IDictionary<string, string> flags,
            IEnumerable<EntityBase> dependencies,
            IEnumerable<IPackageImage> images)
        {
            // ConnectionString and DatabaseName are read at every call, not cached, so each record
            // uses the settings values current at build time.
            return new PackageInfo(this.connectionSettings.ConnectionString, this.connectionSettings.DatabaseName)
                       {
                           Id = id,
                           Name = name,
                           DataType = dataType,
                           Description = description,
                           Manifest = manifest,
                           LocalImportDate = DateTime.UtcNow,
                           Creator = creator,
                           Version = version,
                           Tags = tags,
                           Flags = flags,
                           Dependencies = dependencies,
                           Images = images.ToArray(),
                           InternalId = creator.ToLower() + "." + name.ToLower() + "." + version
                       };
        }
    }
}
