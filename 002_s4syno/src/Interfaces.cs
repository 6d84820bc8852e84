/*
 * Declares the contracts for connection settings, sync sessions and their options, job creation
 * and rule evaluation, and the RuleResult enum is the only member here that defines values of its
 * own.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Interface to describe a getting settings interface for the creation of a repository in the provider.
/// </summary>
public interface IConnectionSettings
{
	/// <summary>
	/// Gets the con string.
	/// </summary>
	String ConnectionString { get; }

	/// <summary>
	/// Gets the database name.
	/// <remarks>
	/// This name does not include the collection.
	/// </remarks>
	/// </summary>
	String DatabaseName { get; }

	/// <summary>
	/// Gets the collection name.
	/// </summary>
	String CollectionName { get; }
}

/// <summary>
/// A disposable handle that reports its running and faulted state and an integer progress.
/// </summary>
public interface ISession : IDisposable
{
	bool IsRunning { get; }

	String Name { get; }

	int Progress { get; }

	bool IsFaulted { get; }

	void Complete();
}

public interface ISessionManager
{
	/// <summary>
	/// Path defaults to an empty string and the log callback to null, so callers may leave out
	/// both.
	/// </summary>
	ISession StartSession(String sourceName, String targetName, String path = "", Action<String> log = null );

	ISession GetSession(int id);
}

public interface ISyncOptions
{
	String SourceName { get; }

	String TargetName { get; }

	String SourcePath { get; }

	int RetryCount { get; set; }

	String Username { get; }

	String Password { get; }

	String Endpoint { get; }

	String Region { get; }

	Action<String> Logger { get; }

	TimeSpan Timeout { get; set; }

	TimeSpan ConnectTimeout { get; set; }

	TimeSpan RetryDelay { get; set; }

	TimeSpan MaxDuration { get; set; }

	TimeSpan CacheDuration { get; set; }

	TimeSpan IdleTimeout { get; set; }

	TimeSpan Interval { get; set; }

	/// <summary>
	/// The options expose a single rule object, not a collection.
	/// </summary>
	ISyncRule Rules { get; }
}

public interface ISyncJobFactory
{
	IServer CreateJob(ISyncOptions options);
}

public interface ISyncOptionsFactory
{
	ISyncOptions CreateOptions(String sourceName, String targetName, String path);
}

public interface ISyncRule
{
	String Pattern { get; }

	String Description { get; }

	/// <summary>
	/// Maps a set of property strings to one RuleResult value.
	/// </summary>
	RuleResult Evaluate(IEnumerable<String> properties);
}

/// <summary>
/// Values are set explicitly from 0 to 4, so they stay the same if the members are reordered.
/// </summary>
public enum RuleResult
{
	Unchanged = 0,
	Added = 1,
	Updated = 2,
	Removed = 3,
	Failed = 4
}
