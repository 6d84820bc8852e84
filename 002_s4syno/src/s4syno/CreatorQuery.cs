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
    ///     Represents a query which returns the distinct creators of the stored items.
    /// </summary>
    internal class CreatorQuery : QueryBase<IEnumerable<string>>, IStringListQuery, IQuery<IEnumerable<string>>, IExecutable<IEnumerable<string>>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CreatorQuery" /> class.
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
        public CreatorQuery(string connectionString, string databaseName, string collectionName)
            : base(connectionString, databaseName, collectionName)
        {
        }

        /// <summary>
        /// Returns one spelling per creator, ignoring case. Only Creator and LocalImportDate are
        /// loaded, so the grouping works on a small projection of every matching item.
        /// </summary>
        public override IEnumerable<string> Execute()
        {
            var items = this.BuildCursor().SetFields(Fields.Include("Creator", "LocalImportDate")).ToArray();
            // Within each case-insensitive group the spelling of the most recently imported item
            // wins. For example, "acme" imported later than "Acme" yields only "acme". A null
            // Creator throws here.
            var testResult = items.GroupBy(x => x.Creator.ToLower()).Select(x => x.OrderBy(y => y.LocalImportDate).Last()).Select(x => x.Creator).ToList();
            // Sort uses the current culture's comparison, so the result order can differ from the
            // database order.
            testResult.Sort();
            return testResult;
        }
    }
}
