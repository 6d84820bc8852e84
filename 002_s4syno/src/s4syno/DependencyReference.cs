/*
 * Points at another stored entity by its id together with the collection and database that hold
 * it, and maps these to a BSON document tagged "Dependency". The constructor runs every value
 * through RequireText. A null value throws ArgumentNullException, and an empty or whitespace-only
 * value throws ArgumentException naming the field. Because the setters are private, a constructed
 * reference always carries three non-blank strings. Unknown BSON elements are ignored on read.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using s4ut;
using System;
using System.Diagnostics;

namespace s4syno
{
    [BsonDiscriminator("Dependency", Required = true)]
    [BsonIgnoreExtraElements()]
    public class DependencyReference : s4sy.EntityBase
    {
        /// <summary>
        /// The checks run in order id, collection, database, so only the first bad value is
        /// reported. For example, a null id with a blank collection name throws
        /// ArgumentNullException for the id.
        /// </summary>
        public DependencyReference(string id, string collectionName, string databaseName)
        {
            this.Id = DependencyReference.RequireText(id, "id");
            this.CollectionName = DependencyReference.RequireText(collectionName, "collection name");
            this.DatabaseName = DependencyReference.RequireText(databaseName, "database name");
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string id;
#pragma warning disable 1591 // Xml Documentation
        [BsonElement("Id")]
        public string Id
        {
            get
            {
                return this.id;
            }
            private set
            {
                this.id = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string collectionName;
#pragma warning disable 1591 // Xml Documentation
        /// <summary>
        /// The stored element is "Collection", not the property name, so raw queries must use that
        /// name.
        /// </summary>
        [BsonElement("Collection")]
        public string CollectionName
        {
            get
            {
                return this.collectionName;
            }
            private set
            {
                this.collectionName = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string databaseName;
#pragma warning disable 1591 // Xml Documentation
        /// <summary>
        /// The stored element is "Database". Keep it in step with any query that reads it directly.
        /// </summary>
        [BsonElement("Database")]
        public string DatabaseName
        {
            get
            {
                return this.databaseName;
            }
            private set
            {
                this.databaseName = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        /// <summary>
        /// Null is tested first because IsNullOrWhiteSpace is also true for null and would report
        /// it with the whitespace message. The ArgumentNullException carries no parameter name.
        /// Example: "  " for the id throws "Whitespace only is not a valid id.", and "" throws the
        /// same message.
        /// </summary>
        private static string RequireText(string value, string description)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException($"Whitespace only is not a valid {description}.");
            }
            return value;
        }
    }
}
