/*
 * Counts a MongoDB collection's documents through the connection the base class builds from the
 * three constructor strings, and returns the total as an int.
 */
using MongoDB.Driver;

namespace s4syno
{
    // implementation of IExecutable that counts the records of a collection
    class CollectionCounter : MongoConnection2, s4sy.IExecutable<int>
    {
        public CollectionCounter(string connectionString, string databaseName, string collectionName) : base(connectionString, databaseName, collectionName)
        {
        }

        // get record count in the table
        public int Execute()
        {
            // Convert.ToInt32 narrows the driver's long count and throws OverflowException above
            // int.MaxValue.
            return System.Convert.ToInt32(((MongoCollection)base.Collection).Count());
        }
    }
}
