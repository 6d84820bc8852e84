/*
 * Counts every package document in the library collection, with no filter applied, and returns the
 * total as an int.
 */
using System;

/// <summary>
/// A <see cref="PackageCountQuery"/> is a query that counts the packages of the library.
/// </summary>
internal class PackageCountQuery : CollectionQueryBase, IQueryCommand<int>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PackageCountQuery"/> class.
    /// </summary>
    /// <param name="libraryHost">
    /// The host of the library.
    /// </param>
    /// <param name="libraryDirectory">
    /// The directory of the library.
    /// </param>
    /// <param name="platform">
    /// The platform identifier.
    /// </param>
    public PackageCountQuery(string libraryHost, string libraryDirectory, string platform)
        : base(libraryHost, libraryDirectory, platform)
    {
    }

    /// <summary>
    /// Performs the library query and returns its result.
    /// </summary>
    /// <returns>
    /// An <see cref="int"/> value that contains the resulting value.
    /// </returns>
    public int Execute()
    {
        // The driver's count is a 64-bit value; Convert.ToInt32 throws OverflowException if it
        // exceeds int.MaxValue.
        var count = System.Convert.ToInt32(this.Collection.Count());
        return count;
    }
}
