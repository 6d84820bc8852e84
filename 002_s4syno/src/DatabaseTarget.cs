/// <summary>
/// Connection settings of a database collection.
/// </summary>
public class DatabaseTarget : IConnectionSettings {
	/// <summary>
	/// Initializes a new instance of the <see cref="DatabaseTarget" /> class.
	/// </summary>
	/// <param name="connectionString">Connection string of the server.</param>
	/// <param name="databaseName">Name of the database.</param>
	/// <param name="collectionName">Name of the collection.</param>
	public DatabaseTarget( string connectionString, string databaseName, string collectionName ) {
		// No argument is validated; any of the three values may be null or blank and is stored
		// exactly as passed.
		CollectionName = collectionName;
		DatabaseName = databaseName;
		ConnectionString = connectionString;
	}

	/// <summary>
	/// Gets the connection string of the server.
	/// </summary>
	public string ConnectionString {
		// Private setters fix all three values once the constructor has run, so users of an
		// instance can only read them.
		get; private set;
	}

	/// <summary>
	/// Gets the name of the database.
	/// </summary>
	public string DatabaseName {
		get; private set;
	}

	/// <summary>
	/// Gets the name of the collection.
	/// </summary>
	public string CollectionName {
		get; private set;
	}
}
