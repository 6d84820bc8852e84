/*
 * Wraps the legacy MongoDB client API for three tasks: getting a database handle, shutting a
 * server down and probing whether a server answers. Each method builds its own MongoClient from
 * the connection string, so no client or server object is shared between calls.
 */
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Driver;

/// <summary>
/// Provides helper methods for NoSql sync.
/// </summary>
public static class MongoHelper
{
	/// <summary>
	/// Instantiates (but does not create) a MongoDB database object with the given name which is associated with the given connection.
	/// </summary>
	/// <param name="connectionString">Connection string to the MongoDB instance.</param>
	/// <param name="databaseName">Name of the MongoDB database.</param>
	/// <returns>MongoDB database object.</returns>
	public static MongoDatabase GetDatabase2(string connectionString, string databaseName)
	{
		var client = new MongoClient( connectionString );
		var server = client.GetServer();
		var result = server.GetDatabase(databaseName);
		return result;
	}

	/// <summary>
	/// Shuts down the MongoDB server reached by the given connection. Errors are ignored.
	/// </summary>
	/// <param name="connectionString">Connection string to the MongoDB instance.</param>
	public static void ShutdownServer(string connectionString) {
		var client = new MongoClient( connectionString );
		var server = client.GetServer();
		// Every exception from Shutdown is swallowed, so the caller learns nothing about whether
		// the server actually stopped.
		try {
			server.Shutdown();
		} catch(System.Exception) {}
	}

	/// <summary>
	/// Checks the connectivity to the server with the given connection string.
	/// </summary>
	/// <param name="connectionString">Connection string to the MongoDB instance.</param>
	/// <returns>True if the server can be reached for a database connection from the given host. Otherwise false.</returns>
	public static bool TryPing( string connectionString ) {
		try {
			// Client creation sits inside the try as well, so a malformed connection string yields
			// false instead of an exception.
			var client = new MongoClient( connectionString );
			var server = client.GetServer();
			server.Ping();
		} catch (System.Exception) {
			return false;
		}
		return true;
	}
}
