namespace s4syno
{
    using System.Collections.Generic;
    using System.Linq;

    using MongoDB.Driver.Builders;
    using s4sy;

    /// <summary>
    /// Represents a query which looks for the page holding a queried item in its given bulk.
    /// </summary>
    internal class RankQuery : QueryBase<int>, IBatchWriteOperation, IExecutable<int>
    {
        /// <summary>
        /// The required identifier.
        /// </summary>
        private readonly string requiredId;

        /// <summary>
        /// The required creators.
        /// </summary>
        private readonly IEnumerable<string> requiredCreators;

        /// <summary>
        /// The required size of the page.
        /// </summary>
        private readonly int pageSize;

        /// <summary>
        /// The flag filters.
        /// </summary>
        private readonly IDictionary<string, string> flagFilters;

        /// <summary>
        /// The search term.
        /// </summary>
        private readonly string searchTerm;

        /// <summary>
        /// Initializes a new instance of the <see cref="RankQuery"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="pageSize">The size of the page.</param>
        /// <param name="flagFilters">The flag filters.</param>
        /// <param name="searchTerm">The search term.</param>
        /// <param name="requestedCreators">The requested creators.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="collectionName">Name of the collection.</param>
        public RankQuery(string id, int pageSize, IDictionary<string, string> flagFilters, string searchTerm, IEnumerable<string> requestedCreators, string connectionString, string databaseName, string collectionName)
            : base(connectionString, databaseName, collectionName)
        {
            s4ut.ArgumentChecks.NotNull(flagFilters, "flagFilters");
            s4ut.ArgumentChecks.NotNull(id, "id");
            s4ut.ArgumentChecks.NotNull(searchTerm, "searchTerm");
            s4ut.ArgumentChecks.NotNull(requestedCreators, "requestedCreators");

            this.requiredId = id;
            this.flagFilters = flagFilters;
            this.searchTerm = searchTerm;
            this.requiredCreators = requestedCreators;
            this.pageSize = pageSize;
        }

        /// <inheritdoc/>
        public override int Execute()
        {
            // These filters are added to the base criteria on each call, so executing twice
            // duplicates the terms. The results stay the same, but the query grows.
            this.ApplyFlagFilters();

            if (this.requiredCreators != null)
            {
                // Several creators are ORed because they share the Creator property, and each is
                // matched as a regex.
                foreach (var filter in this.requiredCreators)
                {
                    this.AddPropertyTerm("Creator", filter);
                }
            }

            if (!string.IsNullOrEmpty(this.searchTerm))
            {
                this.SetSearchText(this.searchTerm);
            }

            // The page is computed client-side by loading every matching item in the same order
            // PagedQuery uses.
            var includedItems = this.BrowseDataSets();
            var newestElement = includedItems.FirstOrDefault(this.MatchesIdentifier);
            if (newestElement == null)
            {
                // Zero means the item is not among the filtered results, since real pages start at
                // 1.
                return 0;
            }

            var position = includedItems.IndexOf(newestElement);
            // 1-based page. For example, index 45 with a page size of 20 gives page 3. A page size
            // of zero throws DivideByZeroException.
            return (position / this.pageSize) + 1;
        }

        /// <summary>
        /// Browses the data sets.
        /// </summary>
        /// <returns>A list of sets.</returns>
        private List<PackageInfo> BrowseDataSets()
        {
            var query = this.BuildCursor().SetSortOrder(SortBy.Ascending("Creator", "Name", "Version"));
            var includedItems = query.ToList();
            return includedItems;
        }

        /// <summary>
        /// Applies the flag filters.
        /// </summary>
        private void ApplyFlagFilters()
        {
            foreach (var flag in this.flagFilters)
            {
                this.AddPropertyTerm(string.Format("Flags.{0}", flag.Key), flag.Value);
            }
        }

        /// <summary>
        /// Determines if the specified data set matches the currently required identifier.
        /// </summary>
        /// <param name="set">The set to analyze.</param>
        /// <returns>
        ///   <c>true</c> if the set matches the currently required identifier; otherwise, <c>false</c>.
        /// </returns>
        private bool MatchesIdentifier(PackageInfo set)
        {
            return set.Id == this.requiredId;
        }
    }
}
