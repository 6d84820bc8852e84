/*
 * Looks up one package by its identifier in the library collection and maps it with the library
 * host and directory, or returns null when no document has that identifier. PackageId must be
 * assigned before Execute is called.
 */
using MongoDB.Bson;
using MongoDB.Driver.Builders;

/// <summary>
/// A <see cref="PackageByIdQuery"/> is a query that returns the package with a given identifier.
/// </summary>
internal class PackageByIdQuery : CollectionQueryBase, IGetByIdCommand, IQueryCommand<IDocument>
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
    /// Initializes a new instance of the <see cref="PackageByIdQuery"/> class.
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
    public PackageByIdQuery(string libraryHost, string libraryDirectory, string platform)
        : base(libraryHost, libraryDirectory, platform)
    {
        this.libraryHost = libraryHost;
        this.libraryDirectory = libraryDirectory;
        // PackageId starts non-null; callers assign the real identifier before Execute.
        this.PackageId = string.Empty;
    }

    /// <summary>
    /// Gets or sets the model identifier to decorate.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that specifies the model identifier, cannot be <see langword="null"/>.
    /// </value>
    public string PackageId { get; set; }

    /// <summary>
    /// Performs the library query and returns its result.
    /// </summary>
    /// <returns>
    /// A <see cref="IDocument"/> that contains the resulting value, or <see langword="null"/> if none was found.
    /// </returns>
    public IDocument Execute()
    {
        // FindOneById matches on the _id field; a miss yields null, which is passed on as null
        // instead of being mapped.
        var model = this.Collection.FindOneById(this.PackageId);
        return model == null ? default(IDocument) : PackageMapper.Map(model, this.libraryHost, this.libraryDirectory);
    }
}
