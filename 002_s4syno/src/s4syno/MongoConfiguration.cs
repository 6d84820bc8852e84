/*
 * Holds the settings for starting and reaching a local database server process: directory and file
 * paths, a port, an optional log path, a logging callback, an output resolver and a set of
 * timeouts. The constructor derives every value once. The path values are fixed after that, while
 * the port and the timeouts keep public setters. ServerAddress rebuilds the command-line arguments
 * on each read, so a port changed through RetryCount after construction shows up in the next
 * arguments string.
 */
using System;
using System.IO;

namespace s4syno
{
    public class MongoConfiguration
    : IStorageSettings
    {
        public MongoConfiguration(string databaseDirectory, string databaseFile, string databaseReplSet, int databasePort = DefaultPort, string databaseLogPath = "", Action<string> statusLambda = null, IKeyResolver messages = null)
        {
            // An out-of-range port falls back to DefaultPort instead of throwing. For example,
            // 70000 becomes 27072, while 0 and 65535 are kept.
            this.RetryCount = IsValidPort(databasePort) ? databasePort : DefaultPort;
            this.apiKey = s4sy.PathHelper.Normalize(databaseDirectory);
            this.region = s4sy.PathHelper.Normalize(databaseReplSet);
            // A null or empty file name falls back to DefaultDatabaseFile.
            this.endpoint = string.IsNullOrEmpty(databaseFile) ? DefaultDatabaseFile : databaseFile;
            // Password and UserName are combined from values assigned just above (ApiKey, Endpoint
            // and Region), so these lines must stay after those assignments.
            this.Password = Path.Combine(this.ApiKey, this.Endpoint);
            this.bucket = databaseLogPath;
            this.UserName = Path.Combine(this.Region, "KeepAlive");
            // Without a callback, process output goes to s4ut.Logger.WriteLine. Without a
            // resolver, a new MongoStartupAnalyzer classifies the startup output.
            this.Logger = statusLambda ?? new Action<string>(s4ut.Logger.WriteLine<string>);
            this.KeyResolver = messages ?? new MongoStartupAnalyzer();

            // Connect, write and retry-delay timeouts get 100 seconds. Read, idle and max-delay
            // get 1000 ms, and the poll interval gets 120 seconds.
            const int secondsWait = 100;
            const int millisecondsWait = 1000;

            this.ConnectTimeout = TimeSpan.FromSeconds(secondsWait);
            this.ReadTimeout = TimeSpan.FromMilliseconds(millisecondsWait);
            this.WriteTimeout = TimeSpan.FromSeconds(secondsWait);
            this.IdleTimeout = TimeSpan.FromMilliseconds(millisecondsWait);
            this.RetryDelay = TimeSpan.FromSeconds(secondsWait);
            this.MaxDelay = TimeSpan.FromMilliseconds(millisecondsWait);
            this.PollInterval = TimeSpan.FromSeconds(120);
        }

        /// <summary>
        /// Recomputed on every read, so it follows later changes to RetryCount.
        /// </summary>
        public string ServerAddress { get { return this.BuildArguments(); } }
        public string UserName { get { return this.userName; } private set { this.userName = value; } }
        public string Password { get { return this.password; } private set { this.password = value; } }
        /// <summary>
        /// Holds the port. The constructor validates it and BuildArguments emits it as --port. The
        /// setter stores any value without the range check.
        /// </summary>
        public int RetryCount { get { return this.retryCount; } set { this.retryCount = value; } }
        public string ApiKey { get { return this.apiKey; } }
        public string Region { get { return this.region; } }
        public string Endpoint { get { return this.endpoint; } }
        public string Bucket { get { return this.bucket; } }
        public Action<string> Logger { get { return this.logger; } private set { this.logger = value; } }
        public TimeSpan ConnectTimeout { get { return this.connectTimeout; } set { this.connectTimeout = value; } }
        public TimeSpan ReadTimeout { get { return this.readTimeout; } set { this.readTimeout = value; } }
        public TimeSpan WriteTimeout { get { return this.writeTimeout; } set { this.writeTimeout = value; } }
        public TimeSpan IdleTimeout { get { return this.idleTimeout; } set { this.idleTimeout = value; } }
        public TimeSpan RetryDelay { get { return this.retryDelay; } set { this.retryDelay = value; } }
        public TimeSpan MaxDelay { get { return this.maxDelay; } set { this.maxDelay = value; } }
        public TimeSpan PollInterval { get { return this.pollInterval; } set { this.pollInterval = value; } }
        public IKeyResolver KeyResolver { get { return this.keyResolver; } private set { this.keyResolver = value; } }

        // Private members

        private string BuildArguments()
        {
            // Example: Region D:\data and port 27072 give --smallfiles --dbpath "D:\data" --port
            // 27072 --bind_ip 127.0.0.1. The server is bound to the loopback address only.
            var anwser = string.Format("--smallfiles --dbpath \"{0}\" --port {1} --bind_ip 127.0.0.1", this.Region, this.RetryCount);
            // The log path argument is added only when Bucket is non-empty, and the constructor's
            // default empty string leaves it out.
            if (!string.IsNullOrEmpty(Bucket))
                anwser = anwser + " --logpath \"" + this.Bucket + "\"";
            return anwser;
        }

        private static bool IsValidPort(int port)
        {
            const int minValue = 0;
            const int maxValue = 65535;

            // Both ends of the range are inclusive.
            return port >= minValue && port <= maxValue;
        }

        private string userName;
        private string password;
        private int retryCount;

        private readonly string apiKey;
        private readonly string region;
        private readonly string endpoint;
        private readonly string bucket;
        private Action<string> logger;
        private TimeSpan connectTimeout;
        private TimeSpan readTimeout;
        private TimeSpan writeTimeout;
        private TimeSpan idleTimeout;
        private TimeSpan retryDelay;
        private TimeSpan maxDelay;
        private TimeSpan pollInterval;
        private IKeyResolver keyResolver;

        private const string DefaultDatabaseFile = "BELREREXDatabaseUtility.exe";

        /// <summary>
        /// File name looked for inside the Region directory; MongoServer2 deletes it before
        /// launching a new process.
        /// </summary>
        public const string LockFileName = "mongod.lock";
        public const char FieldSeparator = '|';

        /// <summary>
        /// {0} takes the port.
        /// </summary>
        internal const string ConnectionStringFormat = "mongodb://localhost:{0}";
        internal const int MaxRetries = 10;
        public const int DefaultPort = 27072;
    }
}
