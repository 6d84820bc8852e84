/*
 * Runs a filtered package search. Each flag filter and each requested creator becomes a property
 * term, and a non-empty search term becomes the text search. The matching packages are then loaded
 * sorted by Creator, Name and Version and stamped with their data type. Building the terms and the
 * cursor is left to QueryBase through AddPropertyTerm, SetSearchText and BuildCursor, and Execute
 * adds the terms again on each call.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDB.Bson;
using s4sy;

namespace s4syno
{
    public class PackageSearch
    : QueryBase<IEnumerable<IRecord>>, IUpdateCommand, IQuery<IEnumerable<IRecord>>, IExecutable<IEnumerable<IRecord>>
    {
        public PackageSearch(IDictionary<string, string> flagFilters, string searchTerm, IEnumerable<string> requestedCreators, string flagAliasesName, string flagUriListName, string packageUriListName)
            : base(flagAliasesName, flagUriListName, packageUriListName)
        {
            // All three inputs must be non-null. An empty filter dictionary, creator list or
            // search term is allowed and simply adds nothing.
            s4ut.ArgumentChecks.NotNull(flagFilters, "flagFilters");
            s4ut.ArgumentChecks.NotNull(searchTerm, "searchTerm");
            s4ut.ArgumentChecks.NotNull(requestedCreators, "requestedCreators");

            this.flagFilters = flagFilters;
            this.searchTerm = searchTerm;
            this.requestedCreators = requestedCreators;
            this.flagAliasesName = flagAliasesName;
            this.flagUriListName = flagUriListName;
        }

        public override IEnumerable<IRecord> Execute()
        {
            this.AddFlagFilters();

            if (this.requestedCreators != null)
            {
                // Each creator is added as its own Creator term, and how the terms combine is
                // decided by QueryBase.
                foreach (var creator in this.requestedCreators)
                    this.AddPropertyTerm("Creator", creator);
            }

            // An empty search term skips the text search, leaving only the property terms as
            // filters.
            if (!string.IsNullOrEmpty(this.searchTerm))
                this.SetSearchText(this.searchTerm);

            // LoadPackages runs the query into a list, but the Select below is lazy, so Stamp runs
            // each time the returned sequence is enumerated.
            var cursor = this.LoadPackages();

            return cursor.Select(this.Stamp);
        }

        private List<PackageInfo> LoadPackages()
        {
            var cursor = this.BuildCursor()
                .SetSortOrder(SortBy.Ascending("Creator", "Name", "Version"))
                .ToList();

            return cursor;
        }

        private void AddFlagFilters()
        {
            // Flag keys address subfields of Flags; for example, key beta with value 1 becomes a
            // property term on Flags.beta with value 1.
            foreach (var flag in this.flagFilters)
                this.AddPropertyTerm("Flags." + flag.Key, flag.Value);
        }

        private PackageInfo Stamp(PackageInfo package)
        {
            return ItemExtensions.StampDataType(package, this.flagAliasesName, this.flagUriListName);
        }

        private readonly IDictionary<string, string> flagFilters;
        private readonly string searchTerm;
        private readonly IEnumerable<string> requestedCreators;
        private readonly string flagAliasesName;
        private readonly string flagUriListName;
    }
}
