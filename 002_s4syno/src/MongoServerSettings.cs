/*
 * Holds the paths, port, command line, output handlers and time spans that ManagedMongoServer
 * reads to launch and watch a local MongoDB server. The constructor normalises its inputs once.
 * RetryCount holds the port and stays writable, so retries can move it, and the mongod arguments
 * are rebuilt from the current port on every read of SourceName. Going by the code, Username
 * returns the database directory, Password the data folder, Endpoint the startup command and
 * Region the log path.
 */
using System;

/// <summary>
/// A <see cref="MongoServerSettings"/> is the configuration of a local MongoDB database server.
/// </summary>
public class MongoServerSettings : ISyncOptions
{
    /// <summary>
    /// A constant specifying the name of the executable file that is used to start/stop the connected database.
    /// </summary>
    private const string DefaultStartupExecutable = "BELREREXDatabaseUtility.exe";

    /// <summary>
    /// A constant specifying the lock file name.
    /// </summary>
    public const string LockFileName = "mongod.lock";

    /// <summary>
    /// A constant specifying the database messages separator character.
    /// </summary>
    public const char Separator = '|';

    /// <summary>
    /// A constant specifying the database service URL.
    /// </summary>
    internal const string ConnectionStringFormat = "mongodb://localhost:{0}";

    /// <summary>
    /// A constant specifying the default number of retries.
    /// </summary>
    internal const int MaxStartAttempts = 10;

    /// <summary>
    /// A constant specifying the default database service TCP port.
    /// </summary>
    public const int DefaultPort = 27072;

    /// <summary>
    /// Stores a reference to the database directory.
    /// </summary>
    private readonly string databaseDirectory;

    /// <summary>
    /// Stores a reference to the database service data folder.
    /// </summary>
    private readonly string dataFolder;

    /// <summary>
    /// Stores a reference to the executable file that is used to start the connected database.
    /// </summary>
    private readonly string startupCommandLine;

    /// <summary>
    /// Stores a reference to the file to which database messages will be logged.
    /// </summary>
    private readonly string logPath;

    /// <summary>
    /// Initializes a new instance of the <see cref="MongoServerSettings"/> class.
    /// </summary>
    /// <param name="database">
    /// The directory of the database.
    /// </param>
    /// <param name="databaseStartupCommandLine">
    /// The executable file that is used to start/stop the connected database.
    /// </param>
    /// <param name="databaseServiceDataFolder">
    /// The directory of the database service.
    /// </param>
    /// <param name="port">
    /// The database service TCP port.
    /// </param>
    /// <param name="logPath">
    /// The file to which database service messages will be logged.
    /// </param>
    /// <param name="messagesConsumer">
    /// An <see cref="Action{T}"/> that consumes database service messages.
    /// </param>
    /// <param name="exitEvaluator">
    /// An <see cref="ISyncRule"/> that evaluates the database service exit.
    /// </param>
    public MongoServerSettings(string database, string databaseStartupCommandLine, string databaseServiceDataFolder, int port = 27072, string logPath = "", Action<string> messagesConsumer = null, ISyncRule exitEvaluator = null)
    {
        // A port outside 0 to 65535 falls back to 27072; e.g. 70000 or -1 becomes 27072, while 0
        // is kept.
        this.RetryCount = IsValidPort(port) ? port : DefaultPort;
        // Both folders are unescaped before use, and every path built below uses the unescaped
        // values.
        this.databaseDirectory = StringEscaper.Unescape(database);
        this.dataFolder = StringEscaper.Unescape(databaseServiceDataFolder);
        // A null or empty startup command falls back to BELREREXDatabaseUtility.exe.
        this.startupCommandLine = string.IsNullOrEmpty(databaseStartupCommandLine) ? DefaultStartupExecutable : databaseStartupCommandLine;
        // Must follow the assignments above, because Username and Endpoint read those fields.
        // Path.Combine returns Endpoint alone when it is an absolute path; otherwise the result is
        // the executable inside the database directory.
        this.SourcePath = System.IO.Path.Combine(this.Username, this.Endpoint);
        // Stored as given; a null or empty log path keeps --logpath out of the arguments.
        this.logPath = logPath;
        // The KeepAlive path lies inside the data folder, so dataFolder must be set first.
        this.TargetName = System.IO.Path.Combine(this.Password, "KeepAlive");
        // A missing consumer becomes a no-op, so ManagedMongoServer can call Logger without a null
        // check.
        this.Logger = messagesConsumer ?? new Action<string>(NoOp.Execute);
        // A missing evaluator becomes a new StartupOutputAnalyzer, whose results
        // ManagedMongoServer maps to its follow-up actions.
        this.Rules = exitEvaluator ?? new StartupOutputAnalyzer();

        // Two lengths serve every pair of polling spans: 100 s for Timeout, RetryDelay and
        // CacheDuration, and 1 s for ConnectTimeout, MaxDuration and IdleTimeout.
        const int ExitEvaluationTimeoutInSeconds = 100;
        const int ExitEvaluationDelayInMilliseconds = 1000;

        // Timeout and MaxDuration bound the wait for a fresh process to answer or fault, and
        // RetryDelay with MaxDuration bounds each shutdown wait.
        this.Timeout = TimeSpan.FromSeconds(ExitEvaluationTimeoutInSeconds);
        this.ConnectTimeout = TimeSpan.FromMilliseconds(ExitEvaluationDelayInMilliseconds);
        this.RetryDelay = TimeSpan.FromSeconds(ExitEvaluationTimeoutInSeconds);
        this.MaxDuration = TimeSpan.FromMilliseconds(ExitEvaluationDelayInMilliseconds);
        // CacheDuration and IdleTimeout bound the wait for a ping before each command or query.
        this.CacheDuration = TimeSpan.FromSeconds(ExitEvaluationTimeoutInSeconds);
        this.IdleTimeout = TimeSpan.FromMilliseconds(ExitEvaluationDelayInMilliseconds);
        // The restart window: ManagedMongoServer adds this to the construction time and moves to a
        // new port only before that moment.
        this.Interval = TimeSpan.FromSeconds(120);
    }

    /// <summary>
    /// Gets the database service arguments.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that specifies the database service arguments, cannot be <see langword="null"/> or
    /// empty.
    /// </value>
    public string SourceName
    {
        get
        {
            // Built afresh on each read, so after ManagedMongoServer raises RetryCount, the next
            // launch carries the new port.
            var result = this.BuildArguments();
            return result;
        }
    }

    /// <summary>
    /// Gets the full path to the keep alive service configuration file of this database instance.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that specifies the full path to the keep alive service configuration file of this
    /// database instance, cannot be <see langword="null"/> or empty.
    /// </value>
    public string TargetName { get; private set; }

    /// <summary>
    /// Gets the full path to the configuration file of this database instance.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that specifies the full path to the configuration file of this database instance,
    /// cannot be <see langword="null"/> or empty.
    /// </value>
    public string SourcePath { get; private set; }

    /// <summary>
    /// Gets the port used by the database server.
    /// </summary>
    /// <value>
    /// An <see cref="int"/> that specifies the database server port.
    /// </value>
    public int RetryCount { get; set; }

    /// <summary>
    /// Gets the folder in which the database is stored.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that specifies the database path.
    /// </value>
    public string Username => this.databaseDirectory;

    /// <summary>
    /// Gets the path to the data folder of the database service.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that specifies the database service data folder, cannot be <see langword="null"/>,
    /// empty or contain only white space.
    /// </value>
    public string Password => this.dataFolder;

    /// <summary>
    /// Gets the command line used to start the database service.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that specifies the executable file that is used to start/stop the connected database,
    /// cannot be <see langword="null"/>, empty or contain only white space.
    /// </value>
    public string Endpoint => this.startupCommandLine;

    /// <summary>
    /// Gets the path to the database service messages file.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that specifies the path to the database service messages file or <see
    /// langword="null"/> if unavailable.
    /// </value>
    public string Region => this.logPath;

    /// <summary>
    /// Gets an <see cref="Action{T}"/> that consumes database server messages.
    /// </summary>
    /// <value>
    /// An <see cref="Action{T}"/> that consumes database service messages, cannot be <see langword="null"/>.
    /// </value>
    public Action<string> Logger { get; private set; }

    /// <summary>
    /// Gets or sets the timeout for waiting for the database server to start when exit evaluation is awaited.
    /// </summary>
    /// <value>
    /// A <see cref="TimeSpan"/> that specifies the timeout for waiting for the database server to start when exit
    /// evaluation is awaited.
    /// </value>
    public TimeSpan Timeout { get; set; }

    /// <summary>
    /// Gets or sets the delay for waiting for the database server to start when exit evaluation is awaited.
    /// </summary>
    /// <value>
    /// A <see cref="TimeSpan"/> that specifies the delay for waiting for the database server to start when exit
    /// evaluation is awaited.
    /// </value>
    public TimeSpan ConnectTimeout { get; set; }

    /// <summary>
    /// Gets or sets the timeout for waiting for the database server to finish when an early database server exit is
    /// encountered.
    /// </summary>
    /// <value>
    /// A <see cref="TimeSpan"/> that specifies the timeout for waiting for the database server to finish when an
    /// early database server exit is encountered.
    /// </value>
    public TimeSpan RetryDelay { get; set; }

    /// <summary>
    /// Gets or sets the delay for waiting for the database server to finish when an early database server exit is
    /// encountered.
    /// </summary>
    /// <value>
    /// A <see cref="TimeSpan"/> that specifies the delay for waiting for the database server to finish when an
    /// early database server exit is encountered.
    /// </value>
    public TimeSpan MaxDuration { get; set; }

    /// <summary>
    /// Gets or sets the timeout for waiting for the database server to start when a delayed database server exit is
    /// encountered.
    /// </summary>
    /// <value>
    /// A <see cref="TimeSpan"/> that specifies the timeout for waiting for the database server to start when a
    /// delayed database server exit is encountered.
    /// </value>
    public TimeSpan CacheDuration { get; set; }

    /// <summary>
    /// Gets or sets the delay for waiting for the database server to start when a delayed database server exit is
    /// encountered.
    /// </summary>
    /// <value>
    /// A <see cref="TimeSpan"/> that specifies the delay for waiting for the database server to start when a
    /// delayed database server exit is encountered.
    /// </value>
    public TimeSpan IdleTimeout { get; set; }

    /// <summary>
    /// Gets or sets the timeout for the maximum time allowed between database server resurrections following a
    /// database service crash.
    /// </summary>
    /// <value>
    /// A <see cref="TimeSpan"/> that specifies the timeout for the maximum time allowed between database server
    /// resurrections following a database service crash.
    /// </value>
    public TimeSpan Interval { get; set; }

    /// <summary>
    /// Gets the exit evaluator of this database instance.
    /// </summary>
    /// <value>
    /// A <see cref="ISyncRule"/> that specifies the exit evaluator of this database instance.
    /// </value>
    public ISyncRule Rules { get; private set; }

    /// <summary>
    /// Gets the database service arguments.
    /// </summary>
    /// <returns>
    /// A <see cref="string"/> that specifies the database service arguments, cannot be <see langword="null"/> or
    /// empty.
    /// </returns>
    private string BuildArguments()
    {
        var result = string.Format("--smallfiles --dbpath \"{0}\" --port {1} --bind_ip 127.0.0.1", this.Password, this.RetryCount);

        // Appends a quoted --logpath only when a log path was given.
        if (!string.IsNullOrEmpty(this.Region))
        {
            result += " --logpath \"" + this.Region + "\"";
        }

        // Never null or empty, since the fixed format alone already yields text.
        return result;
    }

    /// <summary>
    /// Evaluates whether the specified port is a valid TCP port.
    /// </summary>
    /// <param name="port">
    /// The port to evaluate.
    /// </param>
    /// <returns>
    /// A <see cref="bool"/> value that indicates whether the port is a valid TCP port.
    /// </returns>
    private static bool IsValidPort(int port)
    {
        // Inclusive range from 0 to 65535; the second test is port <= 65535 written as a negation.
        return port >= 0 && !(port > 65535);
    }
}
