namespace s4syno
{
    using System;
    using System.Collections.Generic;

    using s4sy;

    using s4ut;

    using CountOperation = CollectionCounter;

    /// <summary>
    /// The Mongo repository.
    /// </summary>
    public class MongoRepository : IDataSource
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
        /// Initializes static members of the <see cref="MongoRepository"/> class.
        /// </summary>
        static MongoRepository()
        {
            // The same five registrations as MongoClientFactory, so whichever type is used first,
            // the maps exist before any query runs.
            MongoExtensions.EnsureClassMap<PackageInfo>();
            MongoExtensions.EnsureClassMap<DataTypeInfo>();
            MongoExtensions.EnsureClassMap<ImageRecord>();
            MongoExtensions.EnsureClassMap<DependencyReference>();
            MongoExtensions.EnsureClassMap();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MongoRepository"/> class.
        /// </summary>
        /// <param name="connectionSettings">
        /// The connection settings.
        /// </param>
        public MongoRepository(IConnectionSettings connectionSettings)
        {
            // The settings object must be non-null; after that each string is checked on its own,
            // and a null one throws ArgumentNullException named after the field it fills.
            ArgumentChecks.RefNonnull(connectionSettings, nameof(connectionSettings));

            // Null is checked but empty is not, so an empty string passes and fails only when the
            // operation connects.
            if (connectionSettings.ConnectionString == null)
            {
                throw new ArgumentNullException("connectionString");
            }

            if (connectionSettings.DatabaseName == null)
            {
                throw new ArgumentNullException("databaseName");
            }

            if (connectionSettings.CollectionName == null)
            {
                throw new ArgumentNullException("collectionName");
            }

            // Values are copied after every check passes, so a rejected settings object leaves no
            // partly built repository.
            this.connectionString = connectionSettings.ConnectionString;
            this.databaseName = connectionSettings.DatabaseName;
            this.collectionName = connectionSettings.CollectionName;
        }

        /// <summary>
        /// The create counter.
        /// </summary>
        /// <returns>
        /// The <see cref="IExecutable{T}"/>.
        /// </returns>
        public IExecutable<int> CreateCounter()
        {
            return new CountOperation(this.connectionString, this.databaseName, this.collectionName);
        }

        /// <summary>
        /// The create writer.
        /// </summary>
        /// <returns>
        /// The <see cref="IStringListQuery"/>.
        /// </returns>
        public IStringListQuery CreateWriter()
        {
            // CreateWriter returns a CreatorQuery, CreateUpdater a CountQuery and CreateRemover a
            // NewestItemQuery; callers get the types shown in each return statement, whatever the
            // method name says.
            return new CreatorQuery(this.connectionString, this.databaseName, this.collectionName);
        }

        /// <summary>
        /// The create reader.
        /// </summary>
        /// <returns>
        /// The <see cref="IPagedQuery"/>.
        /// </returns>
        public IPagedQuery CreateReader()
        {
            return new PagedQuery(this.connectionString, this.databaseName, this.collectionName);
        }

        /// <summary>
        /// The create updater.
        /// </summary>
        /// <returns>
        /// The <see cref="ICountQuery"/>.
        /// </returns>
        public ICountQuery CreateUpdater()
        {
            return new CountQuery(this.connectionString, this.databaseName, this.collectionName);
        }

        /// <summary>
        /// The create remover.
        /// </summary>
        /// <returns>
        /// The <see cref="INewestQuery"/>.
        /// </returns>
        public INewestQuery CreateRemover()
        {
            return new NewestItemQuery(this.connectionString, this.databaseName, this.collectionName);
        }

        /// <summary>
        /// The create name lister.
        /// </summary>
        /// <returns>
        /// The <see cref="IExecutable{T}"/>.
        /// </returns>
        public IExecutable<IEnumerable<string>> CreateNameLister()
        {
            return new NameListOperation(this.connectionString, this.databaseName, this.collectionName);
        }

        /// <summary>
        /// The create record query.
        /// </summary>
        /// <param name="searchText">
        /// The search text.
        /// </param>
        /// <param name="searchValues">
        /// The search values.
        /// </param>
        /// <returns>
        /// The <see cref="IExecutable{T}"/>.
        /// </returns>
        public IExecutable<IEnumerable<IRecord>> CreateRecordQuery(
            string searchText,
            IEnumerable<string> searchValues)
        {
            // The last argument is false here and true in CreateReverseRecordQuery; that flag is
            // the only difference between the two queries.
            return new FlagSearchQuery(
                this.connectionString,
                this.databaseName,
                this.collectionName,
                searchText,
                searchValues,
                false);
        }

        /// <summary>
        /// The create reverse record query.
        /// </summary>
        /// <param name="searchText">
        /// The search text.
        /// </param>
        /// <param name="searchValues">
        /// The search values.
        /// </param>
        /// <returns>
        /// The <see cref="IExecutable{T}"/>.
        /// </returns>
        public IExecutable<IEnumerable<IRecord>> CreateReverseRecordQuery(
            string searchText,
            IEnumerable<string> searchValues)
        {
            return new FlagSearchQuery(
                this.connectionString,
                this.databaseName,
                this.collectionName,
                searchText,
                searchValues,
                true);
        }

        /// <summary>
        /// The create filtered query.
        /// </summary>
        /// <param name="packageId">
        /// The package id.
        /// </param>
        /// <returns>
        /// The <see cref="IFilterQuery"/>.
        /// </returns>
        public IFilterQuery CreateFilteredQuery(string packageId)
        {
            // PackageId is set after construction, so the query holds whatever was passed,
            // including null.
            return new PackageByIdQuery(this.connectionString, this.databaseName, this.collectionName)
                       {
                           PackageId = packageId
                       };
        }

        /// <summary>
        /// The create projection query.
        /// </summary>
        /// <param name="packageNames">
        /// The package names.
        /// </param>
        /// <returns>
        /// The <see cref="IProjectionQuery"/>.
        /// </returns>
        public IProjectionQuery CreateProjectionQuery(IEnumerable<string> packageNames = null)
        {
            var packageNamesQuery = new PackageNamesQuery(
                this.connectionString,
                this.databaseName,
                this.collectionName);

            // A null list leaves PackageNames empty. Names are added one at a time in the caller's
            // order, and duplicates are kept.
            if (packageNames != null)
            {
                foreach (var packageName in packageNames)
                {
                    packageNamesQuery.PackageNames.Add(packageName);
                }
            }

            return packageNamesQuery;
        }

        /// <summary>
        /// The create batch writer.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="rank">
        /// The rank.
        /// </param>
        /// <param name="values">
        /// The values.
        /// </param>
        /// <param name="guid">
        /// The guid.
        /// </param>
        /// <param name="blobIds">
        /// The blob ids.
        /// </param>
        /// <returns>
        /// The <see cref="IBatchWriteOperation"/>.
        /// </returns>
        public IBatchWriteOperation CreateBatchWriter(string id, int rank, IDictionary<string, string> values, string guid = null, IEnumerable<string> blobIds = null)
        {
            // A null guid becomes an empty string and null blob ids become an empty array, so
            // RankQuery never receives null for these two. The id and values arguments are passed
            // through unchanged.
            return new RankQuery(id, rank, values, guid ?? string.Empty, blobIds ?? new string[0], this.connectionString, this.databaseName, this.collectionName);
        }

        /// <summary>
        /// The create setter.
        /// </summary>
        /// <param name="values">
        /// The values.
        /// </param>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="deleteIds">
        /// The delete ids.
        /// </param>
        /// <returns>
        /// The <see cref="IUpdateCommand"/>.
        /// </returns>
        public IUpdateCommand CreateSetter(IDictionary<string, string> values, string id = "", IEnumerable<string> deleteIds = null)
        {
            // A null id becomes an empty string, as does the default, and null deleteIds becomes
            // an empty array. The values dictionary is passed through as given.
            return new PackageSearch(values, id ?? string.Empty, deleteIds ?? new string[0], this.connectionString, this.databaseName, this.collectionName);
        }
    }
}
