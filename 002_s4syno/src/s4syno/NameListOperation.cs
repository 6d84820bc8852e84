/*
 * Loads every document of the collection with only its Name field filled, keeps each name once and
 * returns the names in ascending order.
 */
namespace s4syno
{
    using System.Collections.Generic;
    using System.Linq;

    using MongoDB.Driver.Builders;
    using s4sy;

    /// <summary>
    /// Lists the distinct package names of the collection, sorted.
    /// </summary>
    internal class NameListOperation : MongoConnection2, IExecutable<IEnumerable<string>>
    {
        public NameListOperation(string connectionString, string databaseName, string collectionName)
            : base(connectionString, databaseName, collectionName)
        {
        }

        public IEnumerable<string> Execute()
        {
            // Because only Name is fetched, every other member of the mapped items keeps its
            // default value.
            var names = this.Collection.FindAll().SetFields(Fields.Include("Name")).Select(x => x.Name).Distinct().ToList();
            // Uses the default string comparer, so the order is culture-sensitive rather than
            // ordinal.
            names.Sort();
            return names;
        }
    }
}
