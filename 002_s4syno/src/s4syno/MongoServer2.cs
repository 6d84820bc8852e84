/*
 * Starts or attaches to a local database server process, runs jobs against it and turns startup
 * failures into status text. Construction checks that the configured paths exist and then starts
 * at once. Start first tries to attach to a process recorded by SingleInstanceLock; otherwise it
 * deletes a leftover lock file and launches a new process. The captured output then goes to the
 * key resolver, and the matching entry of resolutionActions runs. A bind failure leads to
 * RetryOnNextPort, which raises the port in the shared settings and starts again until
 * retryDeadline passes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using BRASATRA.Sync.NoSql.Properties;

namespace s4syno
{
    public sealed class MongoServer2
    : s4sy.IStorageClient, IDisposable
    {
        public MongoServer2(IStorageSettings configuration)
        {
            s4ut.ArgumentChecks.NotNull(configuration, "configuration");

            this.settings = configuration;
            this.sessionFactory = new ProcessFactory();
            this.keyResolver = this.settings.KeyResolver;

            // Maps each resolver outcome to its follow-up. Only Active, which MongoStartupAnalyzer
            // returns for a bind failure, triggers a retry; every other state calls the
            // parameterless s4ut.Logger.WriteLine. A state missing from this table would make
            // AnalyzeStartup throw KeyNotFoundException.
            var actions = new Dictionary<ResolutionState, Action>();

            actions.Add(ResolutionState.Unset, s4ut.Logger.WriteLine);
            actions.Add(ResolutionState.Suspended, s4ut.Logger.WriteLine);
            actions.Add(ResolutionState.Pending, s4ut.Logger.WriteLine);
            actions.Add(ResolutionState.Active, this.RetryOnNextPort);
            actions.Add(ResolutionState.Closed, s4ut.Logger.WriteLine);

            this.resolutionActions = actions;

            // On a missing path only the status texts are set. The constructor returns before
            // retryDeadline and instanceLock are assigned and before Start runs.
            if (!Directory.Exists(configuration.ApiKey)
                || !File.Exists(configuration.Password)
                || !Directory.Exists(configuration.Region))
            {
                this.SetMissingFilesStatus();
                return;
            }

            // Fixes the retry window once. With the default PollInterval of 120 s, RetryOnNextPort
            // may try further ports until two minutes after construction.
            this.retryDeadline = DateTime.Now + configuration.PollInterval;
            this.instanceLock = new SingleInstanceLock(configuration);

            this.Start();
        }

        public int Port { get { return this.settings.RetryCount; } }
        /// <summary>
        /// True only when a session exists and reports IsCompleted; Dispose and IsServerAvailable
        /// both depend on this check.
        /// </summary>
        public bool IsRunning { get { return this.Session != null && this.Session.IsCompleted; } }
        public string ConnectionString { get { return string.Format("mongodb://localhost:{0}", this.Port); } }

        public string StatusMessage { get { return this.statusMessage; } private set { this.statusMessage = value; } }
        public string StatusDetail { get { return this.statusDetail; } private set { this.statusDetail = value; } }

        public event Action Completed;

        internal int SessionCount { get { return this.Session.Count; } }
        private bool CanRetry { get { return DateTime.Now < this.retryDeadline; } }

        private IWriteSession Session { get { return this.session; } set { this.session = value; } }

        public void Dispose()
        {
            // Nothing is shut down unless IsRunning holds.
            if (!this.IsRunning)
                return;

            bool releaseOnly;

            // When the lock sets releaseOnly, only this session is disposed and no shutdown is
            // sent. Otherwise the server is told to shut down, completion is awaited, and the
            // session is disposed and cleared.
            this.instanceLock.AcquireLock(out releaseOnly);

            if (releaseOnly)
            {
                this.Session.Dispose();
                return;
            }

            MongoConnection.ShutdownServer(this.ConnectionString);

            this.WaitForCompletion();
            this.Session.Dispose();
            this.Session = null;
        }

        public bool IsServerAvailable()
        {
            // The session check comes first, so no connection is attempted while no process is
            // known.
            return this.IsRunning && MongoConnection.IsServerAlive(this.ConnectionString);
        }

        public void SetStatusMessage(string configuration)
        {
            this.StatusMessage = configuration;
        }

        public void SetStatusDetail(string configuration)
        {
            this.StatusDetail = configuration;
        }

        public void RunJob(s4sy.ICollectionOperation command, s4sy.IRecord result)
        {
            this.RunGuarded(() => this.ApplyCommand(command, result));
        }

        public T RunJob<T>(s4sy.IExecutable<T> command)
        {
            T ha = default(T);

            // The lambda writes into the captured local, which is how the result leaves
            // RunGuarded's Action.
            this.RunGuarded(() => ha = command.Execute());
            return ha;
        }

        public override string ToString()
        {
            // Shows the combined database file path and the current port.
            return string.Format("{0}:{1}", this.settings.Password, this.Port);
        }

        private void WaitForCompletion()
        {
            // Waits on IsNotCompleted with WriteTimeout (100 s by default) and IdleTimeout as
            // interval, handing in WaitAndCommit as the stop action.
            s4ut.Delay.Sleep(
                predicate: this.IsNotCompleted,
                timeout: this.settings.WriteTimeout,
                stopLambda: this.WaitAndCommit,
                interval: this.settings.IdleTimeout);
        }

        private void WaitAndCommit()
        {
            s4ut.Delay.Sleep(this.IsStillPending, this.settings.WriteTimeout, null, null, this.CommitSession, this.settings.IdleTimeout);
        }

        private void RunGuarded(Action lambda)
        {
            try
            {
                // Starts again on demand, so a job run after the process has gone away first
                // launches or reattaches.
                if (!this.IsServerAvailable())
                    this.Start();

                // The job lambda is handed to Delay.Sleep with IsServerAvailable, RetryDelay (100
                // s by default) and MaxDelay (1000 ms by default). OnConnectionTimeout is the stop
                // action and throws.
                s4ut.Delay.Sleep(
                    predicate: this.IsServerAvailable,
                    timeout: this.settings.RetryDelay,
                    lambda: lambda,
                    stopLambda: this.OnConnectionTimeout,
                    interval: this.settings.MaxDelay);
            }
            catch (MongoServerException) { throw; }
            catch (Exception exception)
            {
                // A MongoServerException from inside passes through unchanged; any other exception
                // is wrapped with this server attached. Callers therefore only see
                // MongoServerException from RunGuarded.
                throw new MongoServerException(this, exception);
            }
        }

        private void Start()
        {
            // Launch or attach must come first, because AnalyzeStartup reads the output captured
            // during that launch.
            this.StartProcess();
            this.AnalyzeStartup();
        }

        private void StartProcess()
        {
            this.ConnectOrLaunch();
            // Runs after both the attach path and the launch path.
            this.instanceLock.WriteCurrentProcessEntry();
        }

        private void ConnectOrLaunch()
        {
            int processId;
            int port;

            // A readable lock entry gives the process id and port of a running server. The session
            // attaches to that process and the settings adopt its port, which skips launching.
            var connected = this.instanceLock.TryReadLockEntry(out processId, out port);

            if (connected)
            {
                this.AttachToProcess(processId);
                this.settings.RetryCount = port;
                return;
            }

            // Clean up any pre-existing lock file
            this.DeleteLockFile();
            // ServerAddress is read at this point, so it carries the port as it stands after any
            // RetryOnNextPort increment.
            this.LaunchProcess(this.settings.Endpoint, this.settings.ApiKey, this.settings.ServerAddress);
        }

        private void AnalyzeStartup()
        {
            // With the default MongoStartupAnalyzer, an empty output list or one without ERROR
            // lines gives Unset.
            var result = this.keyResolver.Resolve(this.outputMessages);
            // Status text is replaced only when the resolver reports something other than Unset;
            // on Unset the previous status stays.
            if (result != ResolutionState.Unset)
            {
                // With MongoConfiguration, this is the same resolver object as keyResolver, so
                // Prefix and Suffix come from the Resolve call just made.
                this.SetStatusMessage(this.settings.KeyResolver.Prefix);
                this.SetStatusDetail(this.settings.KeyResolver.Suffix);
            }

            // For Active, this re-enters Start through RetryOnNextPort, so one Start can run
            // several launches in turn.
            this.resolutionActions[result]();
        }

        private void DeleteLockFile()
        {
            var lockFile = Path.Combine(this.settings.Region, MongoConfiguration.LockFileName);
            if (!File.Exists(lockFile))
                return;

            // Makes up to ten attempts. After each failed delete it sleeps 100 ms times the
            // attempt number (100, 200 … 1000 ms, 5.5 s in all), and after the tenth failure it
            // moves on without an error.
            for (var count = 0; count < 10; count++)
            {
                try
                {
                    File.Delete(lockFile);
                }
                catch (Exception)
                {
                    s4ut.Delay.Sleep(TimeSpan.FromMilliseconds(100 * (count + 1)));
                    continue;
                }

                // Reached only when the delete succeeded.
                break;
            }
        }

        private void SetMissingFilesStatus()
        {
            this.StatusMessage = Resources.DatabaseMissingError;
            this.StatusDetail = Resources.DatabaseMissingErrorDetail;
        }

        private void RetryOnNextPort()
        {
            // Each retry moves one port up, for example 27072 to 27073, and runs the whole Start
            // path again. After retryDeadline the start-error status is set and no further attempt
            // is made.
            if (this.CanRetry)
            {
                this.settings.RetryCount++;
                this.Start();
                return;
            }

            this.SetStatusMessage(Resources.ServerStartError);
            this.SetStatusDetail(Resources.ServerStartErrorDetail);
        }

        private void AttachToProcess(int processId)
        {
            this.Session = this.sessionFactory.OpenNamedSession(processId);
        }

        private void LaunchProcess(string processFile, string processDirectory, string processArgs)
        {
            var runtimeException = false;
            // Only the output of this launch is judged, or an earlier bind error would retry again.
            this.outputMessages.Clear();

            try
            {
                // The first attempt runs a fixed executable name from processDirectory. If opening
                // throws, or the session does not report IsCompleted, the configured file
                // (Endpoint) is launched instead.
                this.Session = this.sessionFactory.OpenSession("BELREREXDatabaseService.exe", processDirectory, processArgs, this.OnOutput);
            }
            catch (Exception)
            {
                runtimeException = true;
            }

            // Try again to run our database locally ...
            if (runtimeException || !this.Session.IsCompleted)
            {
                this.LaunchFallbackProcess(
                    processFile: processFile,
                    processDirectory: processDirectory,
                    processArgs: processArgs);
            }

            // The lock entry records the current port for whichever launch produced the session.
            this.instanceLock.WriteLockEntry(this.Session, this.Port);

            // Waits until the server answers or the session reports IsFaulted, using
            // ConnectTimeout (100 s by default) with IdleTimeout as interval. OnStartFailure
            // throws InvalidOperationException naming the session's location.
            s4ut.Delay.Sleep(
                predicate: this.IsStartedOrFaulted,
                timeout: this.settings.ConnectTimeout,
                stopLambda: this.OnStartFailure,
                interval: this.settings.IdleTimeout);
        }

        private void LaunchFallbackProcess(string processFile, string processDirectory, string processArgs)
        {
            try
            {
                this.Session = this.sessionFactory.OpenSession(processFile, processDirectory, processArgs, this.OnOutput);
            }
            catch (Exception exception)
            {
                // Wrapped without a server reference, and RunGuarded passes this exception type
                // through unchanged.
                throw new MongoServerException(exception);
            }
        }

        private void OnOutput(string message)
        {
            // Messages are kept so AnalyzeStartup can scan everything the process printed; the
            // list is cleared at each launch, so errors of an earlier start are not judged again.
            this.outputMessages.Add(message);
            // Every line is also forwarded to the configured logger.
            this.settings.Logger(message);
        }

        private void ApplyCommand(s4sy.ICollectionOperation command, s4sy.IRecord result)
        {
            command.ApplyRecord(result);
            // Completed is raised only after ApplyRecord returns, so a command that throws raises
            // no event.
            Core.DelegateExtensions.SafeInvoke(this.Completed);
        }

        // Private members

        private bool IsNotCompleted()
        {
            return !this.Session.IsCompleted;
        }

        private bool IsStillPending()
        {
            return !this.Session.IsCompleted;
        }

        private void CommitSession()
        {
            this.Session.Commit();
        }

        private void OnConnectionTimeout()
        {
            // Used as the stop action of RunGuarded's wait, and its exception passes through
            // RunGuarded's MongoServerException catch unchanged.
            throw new MongoServerException(this, new Exception("Connection timed out."));
        }

        private bool IsStartedOrFaulted()
        {
            return this.IsServerAvailable() || this.Session.IsFaulted;
        }

        private void OnStartFailure()
        {
            throw new InvalidOperationException("External process '" + this.Session.Location + "' failed to start.");
        }

        private readonly List<string> outputMessages = new List<string>();
        private readonly IStorageSettings settings;
        private readonly ISessionFactory sessionFactory;
        private readonly IKeyResolver keyResolver;
        private readonly Dictionary<ResolutionState, Action> resolutionActions;
        /// <summary>
        /// Read-only after construction, so restarts never extend the retry window.
        /// </summary>
        private readonly DateTime retryDeadline;
        private readonly SingleInstanceLock instanceLock;
        private string statusMessage;
        private string statusDetail;
        private IWriteSession session;
    }
}
