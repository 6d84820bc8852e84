/*
 * Holds a connection string, a database name and a collection name as one read-only set of
 * connection settings. Unlike DependencyReference, the constructor stores the values without
 * checks, so null or blank strings are accepted. The setters are private, so the values cannot
 * change after construction. The class has no BSON attributes.
 */
using System.Diagnostics;

namespace s4syno
{
    public class StorageLocation : IConnectionSettings
    {
        /// <summary>
        /// The parameters run connection string, database, collection; swapping two of them
        /// compiles but points at the wrong place.
        /// </summary>
        public StorageLocation(string connectionString, string databaseName, string collectionName)
        {
            this.CollectionName = collectionName;
            this.DatabaseName = databaseName;
            this.ConnectionString = connectionString;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string connectionString;
#pragma warning disable 1591 // Xml Documentation
        public string ConnectionString
        {
            get
            {
                return this.connectionString;
            }
            private set
            {
                this.connectionString = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string databaseName;
#pragma warning disable 1591 // Xml Documentation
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

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string collectionName;
#pragma warning disable 1591 // Xml Documentation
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
    }
}
