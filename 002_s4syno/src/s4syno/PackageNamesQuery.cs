/*
 * Fetches the packages whose ids are in PackageNames, sorted by Creator, Name and Version, and
 * stamps each one with its data type. Callers fill PackageNames before calling Fetch or Execute,
 * and since it is a HashSet, duplicate ids collapse into one.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using s4sy;

namespace s4syno
{
    internal class PackageNamesQuery
    : MongoConnection2, IProjectionQuery, IExecutable<IEnumerable<IRecord>>
    {
        public PackageNamesQuery(string flagAliasesName, string flagUriListName, string packageUriListName)
            : base(flagAliasesName, flagUriListName, packageUriListName)
        {
            this.flagAliasesName = flagAliasesName;
            this.flagUriListName = flagUriListName;
            this.PackageNames = new HashSet<string>();
        }

        public ISet<string> PackageNames { get; private set; }

        public IEnumerable<IRecord> Fetch()
        {
            // Builds one equality query per id. CombineQueries joins them with Query.Or, so a
            // package matches when its Id equals any of the names.
            var queries = this.PackageNames.Select(uri => Query<PackageInfo>.EQ(item => item.Id, uri));
            // SetMaxTime limits the server-side run to five seconds.
            var result = this.Collection.Find(MongoExtensions.CombineQueries(queries, Query.Or))
                .SetSortOrder(SortBy.Ascending("Creator", "Name", "Version"))
                .SetMaxTime(TimeSpan.FromSeconds(5));

            // ToArray runs the cursor immediately, so the results are fetched and stamped before
            // Fetch returns.
            return result.Select(this.Stamp).ToArray();
        }

        IEnumerable<IRecord> IExecutable<IEnumerable<IRecord>>.Execute()
        {
            return this.Fetch();
        }

        private PackageInfo Stamp(PackageInfo package)
        {
            return ItemExtensions.StampDataType(package, this.flagAliasesName, this.flagUriListName);
        }

        private readonly string flagAliasesName;
        private readonly string flagUriListName;
    }
}
