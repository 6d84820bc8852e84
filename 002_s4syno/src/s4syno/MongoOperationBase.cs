namespace s4syno
{
    using MongoDB.Driver;

    using s4sy;

    using s4ut;

    /// <summary>
    /// Base class for operations on a Mongo collection.
    /// </summary>
    internal abstract class MongoOperationBase : ICollectionOperation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MongoOperationBase"/> class.
        /// </summary>
        /// <param name="connectionString">
        /// The connection string.
        /// </param>
        /// <param name="databaseName">
        /// The database name.
        /// </param>
        /// <param name="collectionName">
        /// The collection name.
        /// </param>
        protected MongoOperationBase(string connectionString, string databaseName, string collectionName)
        {
            // All three names are required here, so subclasses can use the properties without null
            // checks.
            ArgumentChecks.RefNonnull(connectionString, nameof(connectionString));
            ArgumentChecks.RefNonnull(databaseName, nameof(databaseName));
            ArgumentChecks.RefNonnull(collectionName, nameof(collectionName));

            this.ConnectionString = connectionString;
            this.DatabaseName = databaseName;
            this.CollectionName = collectionName;
        }

        /// <summary>
        /// Gets the collection name.
        /// </summary>
        public string CollectionName { get; private set; }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        public string ConnectionString { get; private set; }

        /// <summary>
        /// Gets the database name.
        /// </summary>
        public string DatabaseName { get; private set; }

        /// <summary>
        /// The package collection.
        /// </summary>
        protected MongoCollection<PackageInfo> Collection => this.Database.GetCollection<PackageInfo>(this.CollectionName);

        /// <summary>
        /// The active database.
        /// </summary>
        protected MongoDatabase Database
        {
            get
            {
                // Each read of Database builds a new MongoClient and server handle, and Collection
                // goes through this getter, so cache the result in a local when it is needed more
                // than once in an operation.
                var client = new MongoClient(this.ConnectionString);
                // GetServer and MongoCollection belong to the driver's legacy API; moving to the
                // newer API means changing both the Database and Collection members.
                var server = client.GetServer();
                var ret = server.GetDatabase(this.DatabaseName);
                return ret;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether up to date.
        /// </summary>
        protected bool Executed { get; set; }

        /// <summary>
        /// The apply record.
        /// </summary>
        /// <param name="record">
        /// The record.
        /// </param>
        public abstract void ApplyRecord(IRecord record);
    }
}
