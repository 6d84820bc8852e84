/// <summary>
/// Hands out insert, update and delete commands bound to one connection string, database and
/// collection, read from the settings once at construction. The static constructor registers the
/// record types with QueryHelper before the class is first used. Each call builds a new command,
/// since a command refuses a second Execute.
/// </summary>
public class CommandFactory : ICommandFactory
{
	private readonly string connectionString;
	private readonly string databaseName;
	private readonly string collectionName;

	static CommandFactory()
	{
		QueryHelper.Register<PackageRecord>();
		QueryHelper.Register<DataTypeInfo>();
		QueryHelper.Register<ImageRecord>();
		QueryHelper.Register<DependencyRecord>();
		QueryHelper.Register();
	}

	public CommandFactory(IConnectionSettings settings)
	{
		this.connectionString = settings.ConnectionString;
		this.databaseName = settings.DatabaseName;
		this.collectionName = settings.CollectionName;
	}

	public ICommand CreateDeleteCommand()
	{
		return new DeleteCommand(this.connectionString, this.databaseName, this.collectionName);
	}

	public ICommand CreateInsertCommand()
	{
		return new InsertCommand(this.connectionString, this.databaseName, this.collectionName);
	}

	public ICommand CreateUpdateCommand()
	{
		return new UpdateCommand(this.connectionString, this.databaseName, this.collectionName);
	}
}
