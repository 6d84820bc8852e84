namespace s4syno
{
    using System;
    using System.Collections.Generic;

    using s4sy;

    /// <summary>
    /// The connection settings.
    /// </summary>
    public interface IConnectionSettings
    {
        /// <summary>
        /// Gets the connection string.
        /// </summary>
        string ConnectionString { get; }

        /// <summary>
        /// Gets the database name.
        /// </summary>
        string DatabaseName { get; }

        /// <summary>
        /// Gets the collection name.
        /// </summary>
        string CollectionName { get; }
    }

    /// <summary>
    /// A write session.
    /// </summary>
    public interface IWriteSession : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the session is completed.
        /// </summary>
        bool IsCompleted { get; }

        /// <summary>
        /// Gets the location.
        /// </summary>
        string Location { get; }

        /// <summary>
        /// Gets the count.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets a value indicating whether the session is faulted.
        /// </summary>
        bool IsFaulted { get; }

        /// <summary>
        /// Commits the session.
        /// </summary>
        void Commit();
    }

    /// <summary>
    /// The session factory.
    /// </summary>
    public interface ISessionFactory
    {
        /// <summary>
        /// Opens a session.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="location">
        /// The location.
        /// </param>
        /// <param name="label">
        /// The label.
        /// </param>
        /// <param name="log">
        /// The log callback.
        /// </param>
        /// <returns>
        /// The <see cref="IWriteSession"/>.
        /// </returns>
        IWriteSession OpenSession(string name, string location, string label = "", Action<string> log = null);

        /// <summary>
        /// Opens a named session.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="IWriteSession"/>.
        /// </returns>
        IWriteSession OpenNamedSession(int id);
    }

    /// <summary>
    /// The storage settings.
    /// </summary>
    public interface IStorageSettings
    {
        /// <summary>
        /// Gets the server address.
        /// </summary>
        string ServerAddress { get; }

        /// <summary>
        /// Gets the user name.
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Gets the password.
        /// </summary>
        string Password { get; }

        /// <summary>
        /// Gets or sets the retry count.
        /// </summary>
        int RetryCount { get; set; }

        /// <summary>
        /// Gets the API key.
        /// </summary>
        string ApiKey { get; }

        /// <summary>
        /// Gets the region.
        /// </summary>
        string Region { get; }

        /// <summary>
        /// Gets the endpoint.
        /// </summary>
        string Endpoint { get; }

        /// <summary>
        /// Gets the bucket.
        /// </summary>
        string Bucket { get; }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        Action<string> Logger { get; }

        /// <summary>
        /// Gets or sets the connect timeout.
        /// </summary>
        TimeSpan ConnectTimeout { get; set; }

        /// <summary>
        /// Gets or sets the read timeout.
        /// </summary>
        TimeSpan ReadTimeout { get; set; }

        /// <summary>
        /// Gets or sets the write timeout.
        /// </summary>
        TimeSpan WriteTimeout { get; set; }

        /// <summary>
        /// Gets or sets the idle timeout.
        /// </summary>
        TimeSpan IdleTimeout { get; set; }

        /// <summary>
        /// Gets or sets the retry delay.
        /// </summary>
        TimeSpan RetryDelay { get; set; }

        /// <summary>
        /// Gets or sets the maximum delay.
        /// </summary>
        TimeSpan MaxDelay { get; set; }

        /// <summary>
        /// Gets or sets the poll interval.
        /// </summary>
        TimeSpan PollInterval { get; set; }

        /// <summary>
        /// Gets the key resolver.
        /// </summary>
        IKeyResolver KeyResolver { get; }
    }

    /// <summary>
    /// The settings provider.
    /// </summary>
    public interface ISettingsProvider
    {
        /// <summary>
        /// Creates the settings.
        /// </summary>
        /// <param name="serverAddress">
        /// The server address.
        /// </param>
        /// <param name="userName">
        /// The user name.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <returns>
        /// The <see cref="IStorageSettings"/>.
        /// </returns>
        IStorageSettings CreateSettings(string serverAddress, string userName, string password);
    }

    /// <summary>
    /// The storage factory.
    /// </summary>
    public interface IStorageFactory
    {
        /// <summary>
        /// Builds the store.
        /// </summary>
        /// <param name="settings">
        /// The settings.
        /// </param>
        /// <returns>
        /// The <see cref="IStorageClient"/>.
        /// </returns>
        IStorageClient BuildStore(IStorageSettings settings);
    }

    /// <summary>
    /// The key resolver.
    /// </summary>
    public interface IKeyResolver
    {
        /// <summary>
        /// Gets the prefix.
        /// </summary>
        string Prefix { get; }

        /// <summary>
        /// Gets the suffix.
        /// </summary>
        string Suffix { get; }

        /// <summary>
        /// Resolves the keys.
        /// </summary>
        /// <param name="keys">
        /// The keys.
        /// </param>
        /// <returns>
        /// The <see cref="ResolutionState"/>.
        /// </returns>
        ResolutionState Resolve(IEnumerable<string> keys);
    }

    /// <summary>
    /// The resolution state.
    /// </summary>
    public enum ResolutionState
    {
        /// <summary>
        /// Not set.
        /// </summary>
        Unset = 0,

        /// <summary>
        /// Pending.
        /// </summary>
        Pending = 1,

        /// <summary>
        /// Active.
        /// </summary>
        Active = 2,

        /// <summary>
        /// Suspended.
        /// </summary>
        Suspended = 3,

        /// <summary>
        /// Closed.
        /// </summary>
        Closed = 4,
    }
}
