/*
 * Searches the package library collection with filters on flags and creators plus an optional
 * search term. It returns the packages sorted by creator, name and version, with the library host
 * and directory applied. Execute registers every filter on the base query, FindPackages reads the
 * whole cursor into a list, and Decorate maps each record through PackageMapper.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

/// <summary>
/// A <see cref="PackageSearchQuery"/> is a query that implements the library search.
/// </summary>
public class PackageSearchQuery : SearchQueryBase<IEnumerable<IDocument>>, IImportCommand, IValueSource<IEnumerable<IDocument>>, IQueryCommand<IEnumerable<IDocument>>
{
    /// <summary>
    /// Stores a reference to the input flag filters.
    /// </summary>
    private readonly IDictionary<string, string> flagFilters;

    /// <summary>
    /// Stores a reference to the input search term.
    /// </summary>
    private readonly string searchTerm;

    /// <summary>
    /// Stores a reference to the input creators.
    /// </summary>
    private readonly IEnumerable<string> requestedCreators;

    /// <summary>
    /// Stores a reference to the library host.
    /// </summary>
    private readonly string libraryHost;

    /// <summary>
    /// Stores a reference to the library directory.
    /// </summary>
    private readonly string libraryDirectory;

    /// <summary>
    /// Initializes a new instance of the <see cref="PackageSearchQuery"/> class.
    /// </summary>
    /// <param name="flagFilters">
    /// The flag filters.
    /// </param>
    /// <param name="searchTerm">
    /// The search term.
    /// </param>
    /// <param name="requestedCreators">
    /// The requested creators.
    /// </param>
    /// <param name="libraryHost">
    /// The host of the library.
    /// </param>
    /// <param name="libraryDirectory">
    /// The directory of the library.
    /// </param>
    /// <param name="platform">
    /// The platform identifier.
    /// </param>
    public PackageSearchQuery(IDictionary<string, string> flagFilters, string searchTerm, IEnumerable<string> requestedCreators, string libraryHost, string libraryDirectory, string platform)
        : base(libraryHost, libraryDirectory, platform)
    {
        // The three filter inputs are required; host, directory and platform are also handed to
        // the base class.
        ArgumentGuard.NotNull(flagFilters, "flagFilters");
        ArgumentGuard.NotNull(searchTerm, "searchTerm");
        ArgumentGuard.NotNull(requestedCreators, "requestedCreators");

        this.flagFilters = flagFilters;
        this.searchTerm = searchTerm;
        this.requestedCreators = requestedCreators;
        this.libraryHost = libraryHost;
        this.libraryDirectory = libraryDirectory;
    }

    /// <summary>
    /// Performs the library query and returns its result.
    /// </summary>
    /// <returns>
    /// An <see cref="IEnumerable{T}"/> whose generic type is <see cref="IDocument"/> that contains the resulting values,
    /// cannot be <see langword="null"/> or contain any <see langword="null"/> elements.
    /// </returns>
    public override IEnumerable<IDocument> Execute()
    {
        // Filters are added in a fixed order: flags first, then one Creator filter per requested
        // creator, then the term.
        this.ApplyFlagFilters();

        if (this.requestedCreators != null)
        {
            foreach (var requestedCreator in this.requestedCreators)
            {
                // Creators are added in the order given, one AddFilter call each.
                this.AddFilter("Creator", requestedCreator);
            }
        }

        // A null or empty term adds nothing, so the search then rests on the filters alone.
        if (!string.IsNullOrEmpty(this.searchTerm))
        {
            this.AddSearchTerm(this.searchTerm);
        }

        var contents = this.FindPackages();

        // Select is lazy: Decorate runs when the caller enumerates, and again on each new
        // enumeration, over the list already read.
        return contents.Select(this.Decorate);
    }

    /// <summary>
    /// Performs the library query and returns its results as a <see cref="List{T}"/>.
    /// </summary>
    /// <returns>
    /// A <see cref="List{T}"/> whose generic type is <see cref="PackageRecord"/> that contains the resulting elements,
    /// cannot be <see langword="null"/> or contain any <see langword="null"/> elements.
    /// </returns>
    private List<PackageRecord> FindPackages()
    {
        const string Creator = "Creator";
        const string Name = "Name";
        const string Version = "Version";
        // Sorts ascending by Creator, then Name, then Version, the same order that
        // PackagesByCreatorQuery uses.
        var mongoCursor = this.CreateCursor().SetSortOrder(SortBy.Ascending(Creator, Name, Version));
        // ToList reads every matching document at once, so the cursor is not held open while the
        // results are mapped.
        var contents = mongoCursor.ToList();
        return contents;
    }

    /// <summary>
    /// Initializes the underlying query.
    /// </summary>
    private void ApplyFlagFilters()
    {
        foreach (var flagFilter in this.flagFilters)
        {
            // Each flag becomes a filter on a field under Flags; e.g. a key Beta with value true
            // filters Flags.Beta on true.
            this.AddFilter("Flags." + flagFilter.Key, flagFilter.Value);
        }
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
