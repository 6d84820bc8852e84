namespace s4syno
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using MongoDB.Driver;
    using MongoDB.Driver.Builders;
    using s4sy;

    /// <summary>
    /// Represents the base for all querys using a NoSQL database.
    /// </summary>
    /// <typeparam name="T">
    /// The type of data which will be returned by this query
    /// </typeparam>
    public abstract class QueryBase<T> : IQuery<T>, IExecutable<T>
    {
        /// <summary>
        /// Represents a set of key-value pairs which contains database field names (key) and criterias (value).
        /// These criterias are used to match against database values.
        /// </summary>
        private readonly IDictionary<string, IList<string>> flagCriterias;

        /// <summary>
        /// The connection to the queried collection.
        /// </summary>
        private readonly MongoConnection2 connection;

        /// <summary>
        /// The data type filters (name and version).
        /// </summary>
        private readonly List<Tuple<string, string>> dataTypes = new List<Tuple<string, string>>();

        /// <summary>
        /// The search term.
        /// </summary>
        private string searchTerm = string.Empty;

        /// <summary>
        /// Backing field for the search fields.
        /// </summary>
        private IEnumerable<string> searchFields = new[] { "Name", "Description", "Creator", "Tags", "Version" };

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryBase{T}"/> class.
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
        protected QueryBase(string connectionString, string databaseName, string collectionName)
        {
            // Each query owns its own connection. No client is opened here, because the client is
            // created lazily whenever the collection is read.
            this.connection = new MongoConnection2(connectionString, databaseName, collectionName);
            this.flagCriterias = new Dictionary<string, IList<string>>();
        }

        /// <summary>
        /// Gets or sets the scope for the query.
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <returns>
        /// The result of the query.
        /// </returns>
        public abstract T Execute();

        /// <summary>
        /// Sets the search term which gets used to query actual data
        /// </summary>
        /// <param name="term">
        /// The new search term used in the query
        /// </param>
        public void SetSearchText(string term)
        {
            if (term == null)
            {
                throw new ArgumentNullException();
            }

            this.searchTerm = term;
        }

        /// <summary>
        /// Sets the fields used in a search query to filter out results.
        /// </summary>
        /// <param name="newFieldsToSearchIn">
        /// The collection of new search fields.
        /// </param>
        public void SetSearchFields(IEnumerable<string> newFieldsToSearchIn)
        {
            this.searchFields = newFieldsToSearchIn;
        }

        /// <summary>
        /// Adds a search criteria for an extended property to the query.
        /// </summary>
        /// <param name="name">
        /// Name of the search criteria.
        /// </param>
        /// <param name="desiredFlagState">
        /// The term which must be included in the flag property.
        /// </param>
        public void AddFlag(string name, string desiredFlagState)
        {
            this.AddPropertyTerm(string.Format("Flags.{0}", name), desiredFlagState);
        }

        /// <summary>
        /// Adds a search criteria for a specific property to the query.
        /// </summary>
        /// <param name="propertyName">
        /// Name of the property.
        /// </param>
        /// <param name="term">
        /// The term.
        /// </param>
        public void AddPropertyTerm(string propertyName, string term)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            if (term == null)
            {
                throw new ArgumentNullException("term");
            }
            
            // Terms added for the same property accumulate. They are ORed within the property,
            // while different properties are ANDed together.
            if (!this.flagCriterias.ContainsKey(propertyName))
            {
                this.flagCriterias.Add(propertyName, new List<string>());
            }

            this.flagCriterias[propertyName].Add(term);
        }

        /// <summary>
        /// Adds an optional data type condition.
        /// </summary>
        /// <param name="name">
        /// Name of the data type.
        /// </param>
        /// <param name="version">
        /// The desired version.
        /// </param>
        public void AddDataType(string name, string version)
        {
            this.dataTypes.Add(new Tuple<string, string>(name, version));
        }

        /// <summary>
        /// Builds the query using the given configurations.
        /// </summary>
        /// <returns>
        /// An <see cref="MongoCursor{T}"/> which contains the result of the query.
        /// </returns>
        protected MongoCursor<PackageInfo> BuildCursor()
        {
            var collection = this.connection.Collection;

            // With no text, flags or data types the whole collection is returned. The five-second
            // time limit below does not apply to this path.
            if (string.IsNullOrEmpty(this.searchTerm) && !this.flagCriterias.Any()
                && !this.dataTypes.Any())
            {
                return collection.FindAll();
            }

            var query = this.BuildFlaggedTermSearchQuery();
            // The server aborts the query after five seconds instead of letting a broad regex scan
            // run on.
            var sortedQuery = collection.Find(query).SetMaxTime(TimeSpan.FromSeconds(5));
            return sortedQuery;
        }

        private IMongoQuery BuildFlaggedTermSearchQuery()
        {
            var innerQuery = this.BuildTermSearchQuery();
            var additionalQuery = this.BuildAdditionalSearchQuery();
            var including = this.BuildFlagSearchQuery();

            // Empty parts are dropped, so only the active filters are ANDed. Data types come
            // first, then flags, then text.
            var mergedQuery = new[] { additionalQuery, including, innerQuery }.Where(x => x != Query.Null).ToArray();
            return MongoExtensions.CombineQueries(mergedQuery, Query.And);
        }

        private IMongoQuery BuildAdditionalSearchQuery()
        {
            if (!this.dataTypes.Any())
            {
                return Query.Null;
            }

            // Name and version must both match within one data type, and any one of the listed
            // data types is enough.
            var additionalCriteria = this.dataTypes.Select(dataType => Query.And(MongoExtensions.MatchesRegex("DataType.Name", dataType.Item1), MongoExtensions.MatchesRegex("DataType.Version", dataType.Item2)));
            return MongoExtensions.CombineQueries(additionalCriteria, Query.Or);
        }

        private IMongoQuery BuildFlagSearchQuery()
        {
            if (!this.flagCriterias.Any())
            {
                return Query.Null;
            }

            // With a scope set, flag values are matched through MatchesTranslation with that scope
            // instead of by a plain regex.
            if (!string.IsNullOrEmpty(this.Scope))
            {
                return MongoExtensions.CombineQueries(this.flagCriterias.Select(this.BuildScopedFlagSearchQuery), Query.And);
            }

            return MongoExtensions.CombineQueries(this.flagCriterias.Select(this.BuildDefaultFlagSearchQuery), Query.And);
        }

        private IMongoQuery BuildTermSearchQuery()
        {
            // A whitespace-only term adds no text criterion, although it still makes BuildCursor
            // take the filtered path.
            if (string.IsNullOrWhiteSpace(this.searchTerm))
            {
                return Query.Null;
            }

            // Splitting on single spaces means double spaces produce empty pieces, each of which
            // goes into its own regex.
            var searchTermPieces = this.searchTerm.Trim().Split(' ');
            // Unscoped search requires every word to appear in some field. Scoped search matches
            // the whole trimmed term as one phrase.
            return string.IsNullOrEmpty(this.Scope) ? this.BuildSearchTermsQuery(searchTermPieces) : this.BuildScopedTermsQuery();
        }

        private IMongoQuery BuildScopedFlagSearchQuery(KeyValuePair<string, IList<string>> criteria)
        {
            return MongoExtensions.CombineQueries(criteria.Value.Select(value => MongoExtensions.MatchesTranslation(criteria.Key, value, this.Scope, true)), Query.Or);
        }

        private IMongoQuery BuildDefaultFlagSearchQuery(KeyValuePair<string, IList<string>> criteria)
        {
            return MongoExtensions.CombineQueries(criteria.Value.Select(value => MongoExtensions.MatchesRegex(criteria.Key, value)), Query.Or);
        }

        private IMongoQuery BuildSearchTermsQuery(IEnumerable<string> searchTermPieces)
        {
            return MongoExtensions.CombineQueries(searchTermPieces.Select(this.BuildSearchTermsQuery), Query.And);
        }

        private IMongoQuery BuildSearchTermsQuery(string term)
        {
            // Each word may appear in any search field. For example, "foo bar" becomes (any field
            // ~ foo) AND (any field ~ bar).
            var fields = this.searchFields.ToArray();
            var result = fields.Select(field => MongoExtensions.MatchesRegex(field, term));
            var validCriterias = result.ToArray();
            return MongoExtensions.CombineQueries(validCriterias, Query.Or);
        }

        private IMongoQuery BuildScopedTermsQuery()
        {
            return MongoExtensions.CombineQueries(this.searchFields.ToArray().Select(this.BuildScopedTermQuery), Query.Or);
        }

        private IMongoQuery BuildScopedTermQuery(string field)
        {
            return MongoExtensions.MatchesTranslation(field, this.searchTerm.Trim(), this.Scope, true);
        }
    }
}
