/*
 * Validates connection settings once and then acts as a factory for the query and maintenance
 * commands on one package collection. Every method returns a fresh command that carries the stored
 * connection string, database and collection names. The static constructor registers the record
 * types with QueryHelper before the class is first used. Optional arguments are normalized here,
 * so the commands receive empty strings and arrays instead of null.
 */
using System;
using System.Collections.Generic;

public class CollectionStore : ICollectionStore
{
	private readonly string connectionString;
	private readonly string databaseName;
	private readonly string collectionName;

	static CollectionStore()
	{
		QueryHelper.Register<PackageRecord>();
		QueryHelper.Register<DataTypeInfo>();
		QueryHelper.Register<ImageRecord>();
		QueryHelper.Register<DependencyRecord>();
		QueryHelper.Register();
	}

	/// <summary>
	/// Each setting is checked separately so the exception names the missing value, and the guard
	/// rejects a null settings object before any of them is read.
	/// </summary>
	public CollectionStore(IConnectionSettings settings)
	{
		ArgumentGuard.NotNull((object) settings, "connectionSettings");
		if (settings.ConnectionString == null)
		{
			throw new ArgumentNullException("connectionString");
		}
		if (settings.DatabaseName == null)
		{
			throw new ArgumentNullException("databaseName");
		}
		if (settings.CollectionName == null)
		{
			throw new ArgumentNullException("collectionName");
		}
		this.connectionString = settings.ConnectionString;
		this.databaseName = settings.DatabaseName;
		this.collectionName = settings.CollectionName;
	}

	public IQueryCommand<int> CreateCountCommand()
	{
		return new PackageCountQuery(this.connectionString, this.databaseName, this.collectionName);
	}

	public IClearCommand CreateClearCommand()
	{
		return new ClearCommand(this.connectionString, this.databaseName, this.collectionName);
	}

	public IFindCommand CreateFindCommand()
	{
		return new FindCommand(this.connectionString, this.databaseName, this.collectionName);
	}

	public ILoadCommand CreateLoadCommand()
	{
		return new LoadCommand(this.connectionString, this.databaseName, this.collectionName);
	}

	public IListCommand CreateListCommand()
	{
		return new ListCommand(this.connectionString, this.databaseName, this.collectionName);
	}

	public IQueryCommand<IEnumerable<string>> CreateNamesCommand()
	{
		return new NamesCommand(this.connectionString, this.databaseName, this.collectionName);
	}

	public IQueryCommand<IEnumerable<IDocument>> CreateSearchCommand(string searchText, IEnumerable<string> tags)
	{
		return new SearchCommand(this.connectionString, this.databaseName, this.collectionName, searchText, tags, false);
	}

	/// <summary>
	/// Differs from CreateSearchCommand only in the true flag passed to SearchCommand as its last
	/// argument.
	/// </summary>
	public IQueryCommand<IEnumerable<IDocument>> CreateSearchAnyCommand(string searchText, IEnumerable<string> tags)
	{
		return new SearchCommand(this.connectionString, this.databaseName, this.collectionName, searchText, tags, true);
	}

	public IGetByIdCommand CreateGetByIdCommand(string packageId)
	{
		return new PackageByIdQuery(this.connectionString, this.databaseName, this.collectionName)
		{
			PackageId = packageId
		};
	}

	/// <summary>
	/// With null creators the query comes back with its Creators collection as constructed;
	/// otherwise each creator is added in order, duplicates included.
	/// </summary>
	public IAddEntriesCommand CreateAddEntriesCommand(IEnumerable<string> creators = null)
	{
		PackagesByCreatorQuery query = new PackagesByCreatorQuery(this.connectionString, this.databaseName, this.collectionName);
		if (creators == null)
		{
			return query;
		}
		foreach (string creator in creators)
		{
			query.Creators.Add(creator);
		}
		return query;
	}

	/// <summary>
	/// A null description becomes an empty string and null tags become an empty array, while name,
	/// count and values are passed through as given.
	/// </summary>
	public IReplaceCommand CreateReplaceCommand(string name, int count, IDictionary<string, string> values, string description = null, IEnumerable<string> tags = null)
	{
		return new ReplaceCommand(name, count, values, description ?? string.Empty, tags ?? new string[0], this.connectionString, this.databaseName, this.collectionName);
	}

	/// <summary>
	/// Returns a search query typed as an import command, and an explicit null description is
	/// turned into an empty string just like the default.
	/// </summary>
	public IImportCommand CreateImportCommand(IDictionary<string, string> values, string description = "", IEnumerable<string> tags = null)
	{
		return new PackageSearchQuery(values, description ?? string.Empty, tags ?? new string[0], this.connectionString, this.databaseName, this.collectionName);
	}
}
