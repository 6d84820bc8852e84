namespace s4syno
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using MongoDB.Bson;
    using MongoDB.Driver;
    using MongoDB.Driver.Builders;
    using s4sy;

    /// <summary>
    ///     Represents a query which returns the newest items based on the <see cref="PackageInfo.LocalImportDate" />
    /// </summary>
    internal class NewestItemQuery : MongoConnection2, INewestQuery, IExecutable<IEnumerable<IRecord>>
    {
        /// <summary>
        ///     The connection string.
        /// </summary>
        private readonly string connectionString;

        /// <summary>
        ///     The database name.
        /// </summary>
        private readonly string databaseName;

        /// <summary>
        ///     Backing field for the <see cref="Limit" /> property.
        /// </summary>
        private int limitTo;

        /// <summary>
        ///     Initializes a new instance of the <see cref="NewestItemQuery" /> class.
        /// </summary>
        /// <param name="connectionString">
        ///     The connection string.
        /// </param>
        /// <param name="databaseName">
        ///     Name of the database.
        /// </param>
        /// <param name="collectionName">
        ///     Name of the collection.
        /// </param>
        public NewestItemQuery(string connectionString, string databaseName, string collectionName)
            : base(connectionString, databaseName, collectionName)
        {
            this.connectionString = connectionString;
            this.databaseName = databaseName;
            // Defaults to a single result.
            this.Limit = 1;
        }

        /// <summary>
        ///     Gets or sets the limit for the query.
        /// </summary>
        /// <value>
        ///     The limit number of results.
        /// </value>
        public int Limit
        {
            get
            {
                return this.limitTo;
            }
            set
            {
                this.limitTo = value;
            }
        }

        /// <summary>
        ///     Executes this instance.
        /// </summary>
        /// <returns>
        ///     All newest data objects according to the passed query arguments.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        ///     If there are no items in the collection. Can not find the newest item.
        /// </exception>
        public IEnumerable<IRecord> Execute()
        {
            var collection = this.Collection;

            var newestItemQuery = Query.Exists("LocalImportDate");
            var sortBy = SortBy.Descending("LocalImportDate");

            var newestItemQueryResult = collection.Find(newestItemQuery).SetSortOrder(sortBy).SetLimit(1);
            // The first query fetches at most one document, the most recent import, to find the
            // latest import date.
            if (!newestItemQueryResult.Any())
            {
                // An empty collection, or one without LocalImportDate values, makes this method
                // throw instead of returning nothing.
                throw new InvalidOperationException("There are no items in the collection. Can not find the newest item.");
            }

            var newestItem = newestItemQueryResult.First().LocalImportDate;
            // Only items sharing exactly that import timestamp are returned, which is the batch of
            // the newest import.
            var youngerThanNewestItemQuery = Query.EQ("LocalImportDate", new BsonDateTime(newestItem));

            var query =
                collection.Find(youngerThanNewestItemQuery)
                .SetSortOrder(sortBy)
                .SetLimit(this.Limit)
                .SetMaxTime(TimeSpan.FromSeconds(5));

            // Deferred: the second query runs and the items are stamped only when the caller
            // enumerates the result.
            return query.Select(this.AttachConnection);
        }

        private PackageInfo AttachConnection(PackageInfo item)
        {
            return item.StampDataType(this.connectionString, this.databaseName);
        }
    }
}
