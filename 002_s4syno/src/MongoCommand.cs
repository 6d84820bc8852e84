/*
 * Base for single-use commands on one package collection. It holds the validated connection,
 * database and collection names, and each access to Collection goes through Database, which builds
 * a new MongoClient and resolves the database through the legacy server API.
 */
using MongoDB.Driver;

internal abstract class MongoCommand : ICommand
{
	protected MongoCommand(string connectionString, string databaseName, string collectionName)
	{
		ArgumentGuard.NotNull((object)connectionString, "connectionString");
		ArgumentGuard.NotNull((object)databaseName, "databaseName");
		ArgumentGuard.NotNull((object)collectionName, "collectionName");
		this.ConnectionString = connectionString;
		this.DatabaseName = databaseName;
		this.CollectionName = collectionName;
	}

	public string CollectionName { get; private set; }

	public string ConnectionString { get; private set; }

	public string DatabaseName { get; private set; }

	protected MongoCollection<PackageRecord> Collection
	{
		get
		{
			MongoCollection<PackageRecord> collection = this.Database.GetCollection<PackageRecord>(this.CollectionName);
			return collection;
		}
	}

	protected MongoDatabase Database
	{
		get
		{
			MongoClient client = new MongoClient(this.ConnectionString);
			MongoServer server = client.GetServer();
			return server.GetDatabase(this.DatabaseName);
		}
	}

	/// <summary>
	/// Derived commands check this before running and set it only at the end of a successful
	/// Execute, so an Execute that throws leaves it false.
	/// </summary>
	protected bool IsExecuted { get; set; }

	public abstract void Execute(IDocument item);
}
