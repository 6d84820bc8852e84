namespace s4syno
{
    using System.Collections;
    using System.Linq;

    /// <summary>
    /// Provides extension methods for <see cref="PackageInfo"/> objects.
    /// </summary>
    internal static class ItemExtensions
    {
        /// <summary>
        /// Stores the connection information on the item and its images.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns>The same item.</returns>
        internal static PackageInfo StampDataType(this PackageInfo item, string connectionString, string databaseName)
        {
            // Mutates the item in place and returns it, so the method can be used in Select
            // projections.
            item.ConnectionString = connectionString;
            item.DatabaseName = databaseName;
            // OfType skips null entries and anything that is not an ImageRecord. The Images
            // collection itself must not be null.
            foreach (var image in ((IEnumerable)item.Images).OfType<ImageRecord>())
            {
                image.ConnectionString = connectionString;
                image.DatabaseName = databaseName;
            }

            return item;
        }
    }
}
