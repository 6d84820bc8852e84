/*
 * Returns every package whose Creator is one of a set of names, sorted by creator, name and
 * version and mapped with the library host and directory. Callers add names to Creators before
 * calling Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

/// <summary>
/// A <see cref="PackagesByCreatorQuery"/> is a query that returns the packages of the given creators.
/// </summary>
internal class PackagesByCreatorQuery : CollectionQueryBase, IAddEntriesCommand, IQueryCommand<IEnumerable<IDocument>>
{
    /// <summary>
    /// Stores a reference to the library host.
    /// </summary>
    private readonly string libraryHost;

    /// <summary>
    /// Stores a reference to the library directory.
    /// </summary>
    private readonly string libraryDirectory;

    /// <summary>
    /// Initializes a new instance of the <see cref="PackagesByCreatorQuery"/> class.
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
    public PackagesByCreatorQuery(string libraryHost, string libraryDirectory, string platform)
        : base(libraryHost, libraryDirectory, platform)
    {
        this.libraryHost = libraryHost;
        this.libraryDirectory = libraryDirectory;
        // A HashSet, so adding the same creator twice yields only one condition.
        this.Creators = new HashSet<string>();
    }

    /// <summary>
    /// Gets the creators whose packages are queried.
    /// </summary>
    /// <value>
    /// An <see cref="ISet{T}"/> whose generic type is <see cref="string"/> that specifies the creators, cannot be
    /// <see langword="null"/>.
    /// </value>
    public ISet<string> Creators { get; private set; }

    /// <summary>
    /// Performs the library query and returns its result.
    /// </summary>
    /// <returns>
    /// An <see cref="IEnumerable{T}"/> whose generic type is <see cref="IDocument"/> that contains the resulting value,
    /// cannot be <see langword="null"/> or contain any <see langword="null"/> elements.
    /// </returns>
    public IEnumerable<IDocument> Execute()
    {
        const string Creator = "Creator";
        const string Name = "Name";
        const string Version = "Version";

        // One equality condition per creator on the Creator field, joined with Query.Or by
        // QueryHelper.Combine; e.g. creators A and B match Creator A or Creator B.
        var queries = this.Creators.Select(item => Query<PackageRecord>.EQ(elem => elem.Creator, item));
        var orExpression = QueryHelper.Combine(queries, Query.Or);
        // SetMaxTime asks the server to stop the query after 5 seconds; the sort order matches
        // PackageSearchQuery.
        var mongoCursor = this.Collection.Find(orExpression).SetSortOrder(SortBy.Ascending(Creator, Name, Version)).SetMaxTime(TimeSpan.FromSeconds(5));
        // ToArray reads the cursor and maps every record now, so enumerating the returned array
        // again never reruns the query.
        var contents = mongoCursor.Select(this.Decorate).ToArray();

        return contents;
    }

    /// <summary>
    /// Decorates the specified model for use in the consumer code.
    /// </summary>
    /// <param name="model">
    /// The model to decorate, cannot be <see langword="null"/>.
    /// </param>
    /// <returns>
    /// The decorated model.
    /// </returns>
    private PackageRecord Decorate(PackageRecord model) => PackageMapper.Map(model, this.libraryHost, this.libraryDirectory);
}
