/*
 * Looks up a single package record by id in the collection provided by MongoConnection2. The
 * result is stamped with its data type, using the flag alias and URI list names given at
 * construction. PackageId starts empty and is set by the caller before Fetch or Execute.
 */
using s4sy;
using MongoDB.Driver;
using MongoDB.Bson;

namespace s4syno
{
    internal class PackageByIdQuery
    : MongoConnection2, IFilterQuery, IExecutable<IRecord>
    {
        public PackageByIdQuery(string flagAliasesName, string flagUriListName, string packageUriListName)
            : base(flagAliasesName, flagUriListName, packageUriListName)
        {
            this.flagAliasesName = flagAliasesName;
            this.flagUriListName = flagUriListName;

            this.PackageId = string.Empty;
        }

        public string PackageId { get; set; }

        public IRecord Fetch()
        {
            var result = this.Collection.FindOneById(this.PackageId);
            // A missing document yields null instead of a stamped record.
            return result == null ? null : ItemExtensions.StampDataType(result, this.flagAliasesName, this.flagUriListName);
        }

        IRecord IExecutable<IRecord>.Execute()
        {
            return this.Fetch();
        }

        private readonly string flagAliasesName;
        private readonly string flagUriListName;
    }
}
