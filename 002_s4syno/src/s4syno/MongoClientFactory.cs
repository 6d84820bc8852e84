namespace s4syno
{
    using System.Drawing.Imaging;

    using MongoDB.Driver;

    using s4sy;

    using s4ut;

    using CollectionReader = BRASATRA.Sync.NoSql.DeleteCommand;
    using CollectionWriter = BRASATRA.Sync.NoSql.InsertCommand;
    using CollectionRemover = BRASATRA.Sync.NoSql.UpdateCommand;

    /// <summary>
    /// The Mongo client factory.
    /// </summary>
    public class MongoClientFactory : IClientFactory
    {
        /// <summary>
        /// The connection string.
        /// </summary>
        private readonly string connectionString;

        /// <summary>
        /// The database name.
        /// </summary>
        private readonly string databaseName;

        /// <summary>
        /// The collection name.
        /// </summary>
        private readonly string collectionName;

        /// <summary>
        /// Initializes static members of the <see cref="MongoClientFactory"/> class.
        /// </summary>
        static MongoClientFactory()
        {
            // Class maps are registered here, in the static constructor, so they exist before any
            // reader, writer or remover made by this factory serialises a package document.
            MongoExtensions.EnsureClassMap<PackageInfo>();
            MongoExtensions.EnsureClassMap<DataTypeInfo>();
            MongoExtensions.EnsureClassMap<ImageRecord>();
            MongoExtensions.EnsureClassMap<DependencyReference>();
            // The parameterless overload is called after the typed ones; keep it in this group,
            // since MongoRepository's static constructor repeats the same five calls in the same
            // order.
            MongoExtensions.EnsureClassMap();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MongoClientFactory"/> class.
        /// </summary>
        /// <param name="connectionSettings">
        /// The connection settings.
        /// </param>
        public MongoClientFactory(IConnectionSettings connectionSettings)
        {
            // Settings are copied once at construction, so later changes to the settings object do
            // not reach this factory. A null settings object throws here on first access, as it is
            // not checked first.
            this.connectionString = connectionSettings.ConnectionString;
            this.databaseName = connectionSettings.DatabaseName;
            this.collectionName = connectionSettings.CollectionName;
        }

        /// <summary>
        /// The create collection reader.
        /// </summary>
        /// <returns>
        /// The <see cref="ICollectionOperation"/>.
        /// </returns>
        public ICollectionOperation CreateCollectionReader()
        {
            // Each call returns a new operation object that shares only the three copied strings;
            // no client or connection is held by the factory.
            return new CollectionReader(this.connectionString, this.databaseName, this.collectionName);
        }

        /// <summary>
        /// The create collection writer.
        /// </summary>
        /// <returns>
        /// The <see cref="ICollectionOperation"/>.
        /// </returns>
        public ICollectionOperation CreateCollectionWriter()
        {
            return new CollectionWriter(this.connectionString, this.databaseName, this.collectionName);
        }

        /// <summary>
        /// The create collection remover.
        /// </summary>
        /// <returns>
        /// The <see cref="ICollectionOperation"/>.
        /// </returns>
        public ICollectionOperation CreateCollectionRemover()
        {
            return new CollectionRemover(this.connectionString, this.databaseName, this.collectionName);
        }
    }
}
