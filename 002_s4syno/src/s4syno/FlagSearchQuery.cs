namespace s4syno
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using MongoDB.Driver;
    using MongoDB.Driver.Builders;
    using s4sy;

    /// <summary>
    ///     Represents a query which returns a collection of <see cref="PackageInfo" /> objects based on their flags.
    /// </summary>
    internal class FlagSearchQuery : MongoConnection2, IExecutable<IEnumerable<IRecord>>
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
        ///     The flag name.
        /// </summary>
        private readonly string flagName;

        /// <summary>
        ///     The search terms.
        /// </summary>
        private readonly IEnumerable<string> searchTerms;

        /// <summary>
        ///     The excluding operation.
        /// </summary>
        private readonly bool excluding;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FlagSearchQuery" /> class.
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
        /// <param name="flagName">
        ///     Name of the flag.
        /// </param>
        /// <param name="searchTerms">
        ///     The search terms.
        /// </param>
        /// <param name="excluding">
        ///     If set to <c>true</c> all items containing the search terms in the flag are excluded in the result.
        /// </param>
        public FlagSearchQuery(
            string connectionString, 
            string databaseName, 
            string collectionName, 
            string flagName, 
            IEnumerable<string> searchTerms, 
            bool excluding = false)
            : base(connectionString, databaseName, collectionName)
        {
            s4ut.ArgumentChecks.NotNull(flagName, "flagName");
            s4ut.ArgumentChecks.NotNull(searchTerms, "searchTerms");

            this.connectionString = connectionString;
            this.databaseName = databaseName;
            this.flagName = flagName;
            this.searchTerms = searchTerms;
            this.excluding = excluding;
        }

        /// <inheritdoc/>
        public IEnumerable<IRecord> Execute()
        {
            var query = this.BuildQuery();
            var finalQuery = this.BuildFinalQuery(query);

            // This sort order matches PagedQuery and RankQuery, so results line up with their page
            // layout.
            var result = this.Collection.Find(finalQuery)
                .SetSortOrder(SortBy.Ascending("Creator", "Name", "Version"))
                .SetMaxTime(TimeSpan.FromSeconds(5));
            // ToArray runs the query at once and stamps the connection details on each result.
            return result.Select(this.AttachConnection).ToArray();
        }

        private IMongoQuery BuildFinalQuery(IMongoQuery targetQuery)
        {
            // Query.Not wraps the whole AND, so excluding drops only the items whose flag matches
            // every search term.
            return this.excluding ? Query.Not(targetQuery) : targetQuery;
        }

        private IMongoQuery BuildQuery()
        {
            var term = string.Format("Flags.{0}", this.flagName);
            // Every search term must match the same flag field, for example Flags.X matching both
            // "a" and "b".
            var enumerable = this.searchTerms.Select(x => MongoExtensions.MatchesRegex(term, x));
            return MongoExtensions.CombineQueries(enumerable, Query.And);
        }

        private PackageInfo AttachConnection(PackageInfo item)
        {
            return item.StampDataType(this.connectionString, this.databaseName);
        }
    }
}
