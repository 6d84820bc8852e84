/*
 * Builds MongoConfiguration instances for the ISettingsProvider interface. The three paths pass
 * straight through, and the rest is fixed to defaults: DefaultPort, no log path, the default
 * logger and the default startup analyzer.
 */
namespace s4syno
{
    public class MongoConfigurationFactory
    : ISettingsProvider
    {
        public IStorageSettings CreateSettings(string databaseDirectory, string databaseFile, string databaseReplSet)
        {
            return new MongoConfiguration(
                databaseDirectory: databaseDirectory,
                databaseFile: databaseFile,
                databaseReplSet: databaseReplSet,
                databasePort: MongoConfiguration.DefaultPort,
                databaseLogPath: "",
                statusLambda: null,
                messages: null);
        }
    }
}
