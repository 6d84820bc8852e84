/// <summary>
/// A <see cref="MongoServerFactory"/> defines a factory method for database services.
/// </summary>
public class MongoServerFactory : ISyncJobFactory
{
    /// <summary>
    /// Creates a new database service from the specified configuration.
    /// </summary>
    /// <param name="configuration">
    /// The configuration context of the local NoSQL database.
    /// </param>
    /// <returns>
    /// A <see cref="IServer"/> that implements the local database service.
    /// </returns>
    public IServer CreateJob(ISyncOptions configuration)
    {
        // Construction starts the server at once, unless the database directory, the file at
        // SourcePath or the data folder is missing; in that case the returned server only carries
        // status texts.
        return new ManagedMongoServer(configuration);
    }
}
