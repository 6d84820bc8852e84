/*
 * Starts, watches and stops a local MongoDB server process, and runs commands and queries against
 * it only once it answers a ping. The constructor checks that the needed folders and file exist.
 * Start then either resumes a session that the data directory guard reports, or deletes the stale
 * lock file and launches a fresh process, first through BELREREXDatabaseService.exe and then
 * directly. Every line the process prints is kept in messages, and EvaluateStartup hands them to
 * the exit evaluator; a bind error leads to RetryOnNextPort, which raises the port and starts
 * again until the restart deadline passes. ApplyUpdate and ExecuteQuery restart the server when
 * needed and wait for a ping before running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BRASATRA.Sync.NoSql.Properties;

/// <summary>
/// A <see cref="ManagedMongoServer"/> is a service for the local MongoDB database.
/// </summary>
public sealed class ManagedMongoServer : IServer, IDisposable
{
    /// <summary>
    /// Stores a reference to the configuration context of the local MongoDB database.
    /// </summary>
    private readonly ISyncOptions options;

    /// <summary>
    /// Stores a reference to the process hook for the local MongoDB database process.
    /// </summary>
    private readonly ISessionManager sessionManager;

    /// <summary>
    /// Stores a reference to the exit evaluator for the local MongoDB database process.
    /// </summary>
    private readonly ISyncRule exitEvaluator;

    /// <summary>
    /// Stores a reference to the failure actions for each failure case.
    /// </summary>
    private readonly Dictionary<RuleResult, Action> failureActions;

    /// <summary>
    /// Stores the timeout limit for warm start resurrections.
    /// </summary>
    private readonly DateTime restartDeadline;

    /// <summary>
    /// Stores a reference to the keep alive service for this database instance.
    /// </summary>
    private readonly IDataDirectoryGuard dataDirectoryGuard;

    /// <summary>
    /// Stores a reference to the database messages reported by the database process.
    /// </summary>
    private readonly IList<string> messages = new List<string>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ManagedMongoServer"/> class.
    /// </summary>
    /// <param name="configuration">The configuration context of the local MongoDB database.</param>
    public ManagedMongoServer(ISyncOptions configuration)
    {
        ArgumentGuard.NotNull(configuration, "configuration");

        this.options = configuration;
        this.sessionManager = new SessionManager();
        // With MongoServerSettings, Rules is assigned once in its constructor, so this field and
        // options.Rules are the same object, and EvaluateStartup can read Pattern and Description
        // from options.Rules right after calling Evaluate here.
        this.exitEvaluator = this.options.Rules;

        // Maps each startup evaluation to its follow-up. Only RuleResult.Updated, which
        // StartupOutputAnalyzer returns for a bind error with errno 10013 or 10048, starts the
        // server again on the next port; disk-space, data-folder and other errors just leave their
        // status texts. Every value the evaluator can return needs an entry, or the dictionary
        // lookup in EvaluateStartup throws KeyNotFoundException.
        this.failureActions = new Dictionary<RuleResult, Action>
        {
            { RuleResult.Unchanged, NoOp.Execute },
            { RuleResult.Removed, NoOp.Execute },
            { RuleResult.Added, NoOp.Execute },
            { RuleResult.Updated, this.RetryOnNextPort },
            { RuleResult.Failed, NoOp.Execute },
        };

        // With MongoServerSettings, Username is the database directory, SourcePath is the startup
        // executable combined with that directory, and Password is the data folder; if any of them
        // is missing, the server is not started.
        if (!Directory.Exists(this.options.Username) || !File.Exists(this.options.SourcePath) || !Directory.Exists(this.options.Password))
        {
            // Returns early with the missing-files texts set, leaving Session null so IsRunning is
            // false, and leaving restartDeadline and dataDirectoryGuard at their defaults.
            this.ReportMissingFiles();
            return;
        }

        // Fixes the restart window once, at construction: with MongoServerSettings, Interval is
        // 120 s, so port retries happen only within two minutes of creating the server.
        this.restartDeadline = DateTime.Now + this.options.Interval;
        this.dataDirectoryGuard = new IDataDirectoryGuardImplementation(this.options);
        // Starts inside the constructor, so a launch failure propagates out of the new expression.
        this.Start();
    }

    /// <summary>
    /// Gets the TCP port used by the service.
    /// </summary>
    /// <value>
    /// An <see cref="int"/> that specifies the TCP port.
    /// </value>
    public int Port => this.options.RetryCount;

    /// <summary>
    /// Gets a value indicating whether the database service is running.
    /// </summary>
    /// <value>
    /// A <see cref="bool"/> value that indicates whether the database service is running.
    /// </value>
    public bool IsRunning => this.Session != null && this.Session.IsRunning;

    /// <summary>
    /// Gets the MongoDB database server uniform resource locator.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> value that specifies the URL, cannot be <see langword="null"/>, empty or contain only
    /// white space.
    /// </value>
    public string ConnectionString => string.Format("mongodb://localhost:{0}", this.Port);

    /// <summary>
    /// Gets the database server configuration error message.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> value that specifies the error, cannot be <see langword="null"/>, empty or contain
    /// only white space.
    /// </value>
    public string StatusTitle { get; private set; }

    /// <summary>
    /// Gets the database server configuration error resolution.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> value that specifies the resolution, cannot be <see langword="null"/> or empty.
    /// </value>
    public string StatusDetail { get; private set; }

    /// <summary>
    /// Gets the progress reported by the database server session.
    /// </summary>
    /// <value>
    /// An <see cref="int"/> that specifies the progress of the database server session.
    /// </value>
    internal int SessionProgress => this.Session.Progress;

    /// <summary>
    /// Gets a value indicating whether the timeout limit has yet to expire.
    /// </summary>
    /// <value>
    /// A <see cref="bool"/> value that indicates whether the timeout limit has yet to expire.
    /// </value>
    private bool IsWithinRestartWindow => DateTime.Now < this.restartDeadline;

    /// <summary>
    /// Gets or sets the database server process.
    /// </summary>
    /// <value>
    /// A <see cref="ISession"/> that specifies the database server process, cannot be <see langword="null"/>.
    /// </value>
    private ISession Session { get; set; }

    /// <summary>
    /// Gets or sets the event handler that will be invoked after an update has been applied to the database.
    /// </summary>
    public event Action StateChanged;

    /// <summary>
    /// Performs the tasks associated with releasing, disposing of, or resetting the unmanaged resources used by
    /// this instance.
    /// </summary>
    public void Dispose()
    {
        // Only a running session is shut down; after a failed start or an earlier Dispose, Session
        // is null or stopped and nothing happens.
        if (this.IsRunning)
        {
            bool faulted;
            // If the guard reports a fault through this overload, the shutdown command and the
            // wait are skipped, and the session is only disposed while Session stays assigned.
            this.dataDirectoryGuard.Track(out faulted);
            if (faulted)
            {
                this.Session.Dispose();
                return;
            }

            // Asks the server to shut down through its connection string, then polls until the
            // process exits before releasing the session and clearing it, so later IsRunning
            // checks return false.
            MongoHelper.ShutdownServer(this.ConnectionString);
            this.WaitForShutdown();
            this.Session.Dispose();
            this.Session = null;
        }
    }

    /// <summary>
    /// Evaluates whether a database connection can be made.
    /// </summary>
    /// <returns>
    /// A <see cref="bool"/> value that indicates whether a database connection can be made.
    /// </returns>
    public bool IsConnected()
    {
        // A live process alone is not enough: the server must also answer a ping on localhost at
        // Port, which reads options.RetryCount.
        return this.IsRunning && MongoHelper.TryPing(this.ConnectionString);
    }

    /// <summary>
    /// Sets a value indicating the configuration error message for the database service.
    /// </summary>
    /// <param name="message">
    /// The configuration error message to assign, cannot be <see langword="null"/>.
    /// </param>
    public void SetStatusTitle(string message)
    {
        this.StatusTitle = message;
    }

    /// <summary>
    /// Sets a value indicating the configuration error resolution for the database service.
    /// </summary>
    /// <param name="resolution">
    /// The configuration error resolution to assign, cannot be <see langword="null"/>.
    /// </param>
    public void SetStatusDetail(string resolution)
    {
        this.StatusDetail = resolution;
    }

    /// <summary>
    /// Applies the specified document with the specified command if a connection to the database service can be
    /// opened.
    /// </summary>
    /// <param name="command">
    /// The command to execute.
    /// </param>
    /// <param name="document">
    /// The document to apply.
    /// </param>
    public void ApplyUpdate(ICommand command, IDocument document)
    {
        // The command runs and StateChanged is raised only after the server answers; any failure
        // comes back as a MongoServerException.
        this.ExecuteWhenConnected(() => this.ExecuteUpdate(command, document));
    }

    /// <summary>
    /// Performs the specified query if a connection to the database service can be opened.
    /// </summary>
    /// <typeparam name="T">
    /// The type returned by the query.
    /// </typeparam>
    /// <param name="query">
    /// The query to perform.
    /// </param>
    /// <returns>
    /// The result returned by the specified query.
    /// </returns>
    public T ExecuteQuery<T>(IQueryCommand<T> query)
    {
        // The lambda assigns result only when the poller invokes the operation; otherwise
        // default(T) remains.
        var result = default(T);
        this.ExecuteWhenConnected(() => result = query.Execute());
        return result;
    }

    /// <summary>
    /// Returns a <see cref="string"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="string"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        // Joins SourcePath and the port, e.g. a SourcePath of P and port 27072 give P:27072.
        return string.Format("{0}:{1}", this.options.SourcePath, this.Port);
    }

    /// <summary>
    /// Waits for the database server to shutdown.
    /// </summary>
    private void WaitForShutdown()
    {
        // Polls until the process stops, using RetryDelay and MaxDuration (100 s and 1 s under
        // MongoServerSettings). WaitForShutdownOrComplete goes in the slot where the other polls
        // pass their timeout handler, so a second wait follows if the first runs out.
        Poller.WaitFor(
            () => !this.Session.IsRunning,
            this.options.RetryDelay,
            null,
            this.WaitForShutdownOrComplete,
            null,
            this.options.MaxDuration);
    }

    /// <summary>
    /// Waits again for the database server to shutdown, completing the session when required.
    /// </summary>
    private void WaitForShutdownOrComplete()
    {
        // Repeats the same wait with the same two spans, this time handing the poller
        // CompleteSession instead of a timeout handler.
        Poller.WaitFor(
            () => !this.Session.IsRunning,
            this.options.RetryDelay,
            null,
            null,
            this.CompleteSession,
            this.options.MaxDuration);
    }

    /// <summary>
    /// Performs the specified action if a connection to the database service can be opened.
    /// </summary>
    /// <param name="operation">
    /// The action to perform.
    /// </param>
    private void ExecuteWhenConnected(Action operation)
    {
        try
        {
            // Starts the server on demand when no ping succeeds, then waits for it to answer
            // before the operation runs; if it does not answer in time, ThrowConnectionTimeout is
            // called. CacheDuration and IdleTimeout are 100 s and 1 s under MongoServerSettings.
            if (!this.IsConnected())
            {
                this.Start();
            }

            Poller.WaitFor(
                this.IsConnected,
                this.options.CacheDuration,
                operation,
                this.ThrowConnectionTimeout,
                null,
                this.options.IdleTimeout);
        }
        catch (MongoServerException)
        {
            // A MongoServerException from Start or ThrowConnectionTimeout is rethrown as is, so it
            // is never wrapped twice.
            throw;
        }
        catch (Exception ex)
        {
            // Any other failure, including one from the operation itself, is wrapped with this
            // server as Owner.
            throw new MongoServerException(this, ex);
        }
    }

    /// <summary>
    /// Starts the database service.
    /// </summary>
    private void Start()
    {
        // Launching must come before evaluation, because EvaluateStartup reads the lines the new
        // process has printed through ConsumeMessage.
        this.StartProcess();
        this.EvaluateStartup();
    }

    /// <summary>
    /// Starts the database service with either a clean or warm shutdown.
    /// </summary>
    private void StartProcess()
    {
        this.StartOrResume();
        this.dataDirectoryGuard.Track();
    }

    /// <summary>
    /// Starts the database service with either a clean or warm shutdown.
    /// </summary>
    private void StartOrResume()
    {
        int warmShutdownClientConnections;
        // The guard decides between resuming and starting fresh. When it returns true, its first
        // out value is passed to GetSession, and the second becomes options.RetryCount, which Port
        // and ConnectionString read.
        var clean = this.dataDirectoryGuard.Track(out warmShutdownClientConnections, out var maxClientConnections);
        if (clean)
        {
            this.ResumeSession(warmShutdownClientConnections);
            this.options.RetryCount = maxClientConnections;
        }
        else
        {
            // A fresh start first removes mongod.lock from the data folder, then launches with
            // Endpoint, Username and SourceName; SourceName is rebuilt on each read, so it carries
            // the current port.
            this.DeleteLockFile();
            this.StartServiceProcess(this.options.Endpoint, this.options.Username, this.options.SourceName);
        }
    }

    /// <summary>
    /// Ensures that the database service has started.
    /// </summary>
    private void EvaluateStartup()
    {
        // Judges all output collected so far; with StartupOutputAnalyzer, only the first line
        // containing ERROR decides the result.
        var exitEvaluation = this.exitEvaluator.Evaluate(this.messages);
        // Any result other than Unchanged copies the evaluator's texts into StatusTitle and
        // StatusDetail before the follow-up runs, so RetryOnNextPort can still overwrite them.
        if (exitEvaluation != RuleResult.Unchanged)
        {
            this.SetStatusTitle(this.options.Rules.Pattern);
            this.SetStatusDetail(this.options.Rules.Description);
        }

        // For RuleResult.Updated, this runs RetryOnNextPort, which may call Start and so re-enter
        // this method.
        this.failureActions[exitEvaluation]();
    }

    /// <summary>
    /// Removes the database lock file, retrying while it cannot be deleted.
    /// </summary>
    private void DeleteLockFile()
    {
        var source = Path.Combine(this.options.Password, "mongod.lock");
        if (!File.Exists(source))
        {
            return;
        }

        const int LockFileDeleteRetries = 10;
        // Up to ten attempts, with a growing pause after each failure: 100 ms, 200 ms and so on up
        // to 1000 ms, or 5.5 s in all. If all ten fail, the method returns without an error and
        // startup continues.
        for (var i = 0; i < LockFileDeleteRetries; i++)
        {
            try
            {
                File.Delete(source);
                return;
            }
            catch (Exception)
            {
                Poller.WaitFor(TimeSpan.FromMilliseconds(100 * (i + 1)));
            }
        }
    }

    /// <summary>
    /// Updates the error messages when the destination directory or database file is missing, because the database
    /// will not be accessible.
    /// </summary>
    private void ReportMissingFiles()
    {
        // Uses the same missing-executable texts that StartupOutputAnalyzer gives for a dbpath
        // error.
        this.StatusTitle = Resources.MissingExecutableErrorMessage;
        this.StatusDetail = Resources.MissingExecutableSuggestedSolution;
    }

    /// <summary>
    /// Starts the database service again on the next port.
    /// </summary>
    private void RetryOnNextPort()
    {
        // Within the restart window, the port goes up by one, e.g. from 27072 to 27073, and the
        // whole start runs again with SourceName building --port 27073. After the window, the
        // generic texts replace whatever EvaluateStartup had set.
        if (this.IsWithinRestartWindow)
        {
            this.options.RetryCount++;
            this.messages.Clear();
            this.Start();
            return;
        }

        this.SetStatusTitle(Resources.GenericErrorMessage);
        this.SetStatusDetail(Resources.GenericSuggestedSolution);
    }

    /// <summary>
    /// Resumes the database service after a warm shutdown.
    /// </summary>
    /// <param name="warmShutdownClientConnections">
    /// The client connections to allow on a warm shutdown.
    /// </param>
    private void ResumeSession(int warmShutdownClientConnections)
    {
        // GetSession takes only the count from the guard; ConsumeMessage is not handed over on
        // this path.
        this.Session = this.sessionManager.GetSession(warmShutdownClientConnections);
    }

    /// <summary>
    /// Starts the database service through the database service utility and reverts to a direct database service
    /// execution on failure.
    /// </summary>
    /// <param name="editorCommandLineFileName">
    /// The editor command line text or file name.
    /// </param>
    /// <param name="editorCommandLineArgumentsTemplate">
    /// The editor command line arguments template.
    /// </param>
    /// <param name="databaseServiceArguments">
    /// The database service arguments.
    /// </param>
    private void StartServiceProcess(string editorCommandLineFileName, string editorCommandLineArgumentsTemplate, string databaseServiceArguments)
    {
        var okay = false;
        try
        {
            // The first attempt always goes through BELREREXDatabaseService.exe, passing the second
            // and third arguments and ConsumeMessage for the process output.
            this.Session = this.sessionManager.StartSession("BELREREXDatabaseService.exe", editorCommandLineArgumentsTemplate, databaseServiceArguments, this.ConsumeMessage);
        }
        catch (Exception)
        {
            // okay becomes true only when this attempt throws, and in that case Session keeps its
            // earlier value.
            okay = true;
        }

        // Falls back to launching the first argument directly when the service attempt threw or
        // its session is not running.
        if (okay || !this.Session.IsRunning)
        {
            this.StartDirectProcess(editorCommandLineFileName, editorCommandLineArgumentsTemplate, databaseServiceArguments);
        }

        this.dataDirectoryGuard.Track(this.Session, this.Session);

        // Waits until the server answers a ping or its session faults, using Timeout and
        // MaxDuration (100 s and 1 s under MongoServerSettings). If neither happens, an
        // InvalidOperationException naming the session is thrown.
        Poller.WaitFor(
            () => this.IsConnected() || this.Session.IsFaulted,
            this.options.Timeout,
            null,
            () => throw new InvalidOperationException("External process '" + this.Session.Name + "' failed to start."),
            null,
            this.options.MaxDuration);
    }

    /// <summary>
    /// Starts the database service.
    /// </summary>
    /// <param name="editorCommandLineFileName">
    /// The editor command line text or file name.
    /// </param>
    /// <param name="editorCommandLineArgumentsTemplate">
    /// The editor command line arguments template.
    /// </param>
    /// <param name="databaseServiceArguments">
    /// The database service arguments.
    /// </param>
    private void StartDirectProcess(string editorCommandLineFileName, string editorCommandLineArgumentsTemplate, string databaseServiceArguments)
    {
        try
        {
            this.Session = this.sessionManager.StartSession(editorCommandLineFileName, editorCommandLineArgumentsTemplate, databaseServiceArguments, this.ConsumeMessage);
        }
        catch (Exception exception)
        {
            // Launch failures surface as a MongoServerException without an Owner, because the
            // one-argument constructor is used.
            throw new MongoServerException(exception);
        }
    }

    /// <summary>
    /// Saves a database message reported by the database server.
    /// </summary>
    /// <param name="dataToConsume">
    /// The data to consume, cannot be <see langword="null"/>.
    /// </param>
    private void ConsumeMessage(string dataToConsume)
    {
        // Keeps every line for EvaluateStartup and also forwards it to options.Logger, which
        // MongoServerSettings defaults to a no-op.
        this.messages.Add(dataToConsume);
        this.options.Logger(dataToConsume);
    }

    /// <summary>
    /// Applies the specified document with the specified command and raises the state changed event.
    /// </summary>
    /// <param name="command">
    /// The command to execute.
    /// </param>
    /// <param name="document">
    /// The document to apply.
    /// </param>
    private void ExecuteUpdate(ICommand command, IDocument document)
    {
        command.Execute(document);

        // StateChanged is raised only after the command has run without throwing.
        EventRaiser.Raise(this.StateChanged);
    }

    /// <summary>
    /// Completes the database server session.
    /// </summary>
    private void CompleteSession() => this.Session.Complete();

    /// <summary>
    /// Reports that the connection to the database service timed out.
    /// </summary>
    private void ThrowConnectionTimeout()
    {
        // Reached from ExecuteWhenConnected when the server does not answer in time; the exception
        // passes through its catch unchanged.
        throw new MongoServerException(this, new Exception("Connection timed out."));
    }
}
