/// <summary>
/// A <see cref="MongoServerSettingsFactory"/> defines a factory method for MongoDB database services.
/// </summary>
public class MongoServerSettingsFactory : ISyncOptionsFactory
{
    /// <summary>
    /// Creates a new MongoDB service from the specified arguments.
    /// </summary>
    /// <param name="localDatabaseDirectory">
    /// The directory of the NoSQL database.
    /// </param>
    /// <param name="localDatabaseStartupCommandLine">
    /// The executable file that is used to start/stop the connected NoSQL database.
    /// </param>
    /// <param name="localDatabaseServiceDataFolder">
    /// The directory of the NoSQL database service.
    /// </param>
    /// <returns>
    /// A <see cref="ISyncOptions"/> that specifies the MongoDB database configuration, cannot be <see langword="null"/>.
    /// </returns>
    public ISyncOptions CreateOptions(string localDatabaseDirectory, string localDatabaseStartupCommandLine, string localDatabaseServiceDataFolder)
    {
        // Builds MongoServerSettings from the three paths alone, so the port is 27072, no log path
        // is passed, messages go to a no-op logger and StartupOutputAnalyzer judges startup
        // output. The folders are unescaped, and an empty startup command falls back to
        // BELREREXDatabaseUtility.exe.
        return new MongoServerSettings(localDatabaseDirectory, localDatabaseStartupCommandLine, localDatabaseServiceDataFolder);
    }
}
