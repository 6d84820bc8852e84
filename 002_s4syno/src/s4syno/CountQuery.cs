namespace s4syno
{
    using System;
    using MongoDB.Driver;
    using MongoDB.Driver.Builders;
    using s4sy;

    /// <summary>
    /// Represents a query which returns the number of matching items.
    /// </summary>
    internal class CountQuery : QueryBase<int>, ICountQuery, IQuery<int>, IExecutable<int>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CountQuery" /> class.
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
        public CountQuery(string connectionString, string databaseName, string collectionName)
            : base(connectionString, databaseName, collectionName)
        {
        }

        /// <inheritdoc/>
        public override int Execute()
        {
            // The server count is a long. Convert.ToInt32 throws OverflowException when the count
            // exceeds int.MaxValue.
            return Convert.ToInt32(this.BuildCursor().Count());
        }
    }
}
