namespace s4syno
{
    using MongoDB.Driver;

    /// <summary>
    /// Represents the connection information for a collection of items.
    /// </summary>
    internal class MongoConnection2
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MongoConnection2"/> class.
        /// </summary>
        /// <param name="connectionString">
        /// The connection string.
        /// </param>
        /// <param name="databaseName">
        /// Name of the database.
        /// </param>
        /// <param name="collectionName">
        /// Name of the collection.
        /// </param>
        public MongoConnection2(string connectionString, string databaseName, string collectionName)
        {
            s4ut.ArgumentChecks.NotNull(connectionString, "connectionString");
            s4ut.ArgumentChecks.NotNull(databaseName, "databaseName");
            s4ut.ArgumentChecks.NotNull(collectionName, "collectionName");

            this.ConnectionString = connectionString;
            this.DatabaseName = databaseName;
            this.CollectionName = collectionName;
        }

        /// <summary>
        /// Gets the name of the collection.
        /// </summary>
        public string CollectionName { get; private set; }

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        public string ConnectionString { get; private set; }

        /// <summary>
        /// Gets or sets the name of the database.
        /// </summary>
        public string DatabaseName { get; set; }

        /// <summary>
        /// Gets the collection holding the items.
        /// </summary>
        public MongoCollection<PackageInfo> Collection
        {
            get
            {
                // Every access builds a new client and collection object, so callers should cache
                // the result within one operation.
                var collection = this.Database.GetCollection<PackageInfo>(this.CollectionName);
                return collection;
            }
        }

        /// <summary>
        /// Gets the database.
        /// </summary>
        public MongoDatabase Database
        {
            get
            {
                // Constructing the client does not contact the server. The connection is opened on
                // the first operation.
                var client = new MongoClient(this.ConnectionString);
                var server = client.GetServer();
                return server.GetDatabase(this.DatabaseName);
            }
        }
    }
}
