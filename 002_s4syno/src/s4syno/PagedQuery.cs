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
    ///     Represents a query which executes a text-based search.
    /// </summary>
    internal class PagedQuery : QueryBase<IEnumerable<IRecord>>, IPagedQuery, IQuery<IEnumerable<IRecord>>, IExecutable<IEnumerable<IRecord>>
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
        /// Backing field for the <see cref="PageSize"/> property.
        /// </summary>
        private int pageSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="PagedQuery"/> class.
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
        internal PagedQuery(
            string connectionString, 
            string databaseName, 
            string collectionName)
            : base(connectionString, databaseName, collectionName)
        {
            this.connectionString = connectionString;
            this.databaseName = databaseName;
        }

        /// <summary>
        /// Gets or sets the number of the page.
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the number of results displayed per page.
        /// </summary>
        public int PageSize
        {
            get
            {
                return this.pageSize;
            }

            set
            {
                // Zero passes this check and means no paging in CreatePage. Only negative values
                // are rejected.
                if (value < 0)
                {
                    throw new ArgumentException(string.Format("Minimal page size is 1 (was {0}).", value));
                }

                this.pageSize = value;
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<IRecord> Execute()
        {
            var builtQuery = this.BuildCursor();
            return CreatePage(builtQuery, this.PageNumber, this.PageSize).Select(this.AttachConnection);
        }

        /// <summary>
        /// Creates the page.
        /// </summary>
        /// <param name="input">The input collection to cut.</param>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>The paged collection.</returns>
        private static IEnumerable<PackageInfo> CreatePage(MongoCursor<PackageInfo> input, int pageNumber, int pageSize)
        {
            // A stable sort is needed so that skip and limit give consistent pages, and RankQuery
            // relies on the same order.
            input.SetSortOrder(SortBy.Ascending("Creator", "Name", "Version"));
            // A page size of zero returns all matches unpaged and ignores PageNumber.
            if (pageSize == 0)
            {
                return input;
            }

            // PageNumber is 1-based. For example, page 3 of size 20 skips 40 and takes 20. Page 0
            // is treated as the first page.
            var pagedQuery =
                input.SetSkip(Math.Max(pageNumber - 1, 0) * pageSize)
                .SetLimit(pageSize);
            return pagedQuery;
        }

        private PackageInfo AttachConnection(PackageInfo item)
        {
            return item.StampDataType(this.connectionString, this.databaseName);
        }
    }
}
