/*
 * Wraps any failure met while starting or using the local database server under one fixed message,
 * keeping the original error as the inner exception. When it is known, the server involved is kept
 * as Owner. ManagedMongoServer uses the two-argument form for connection failures and timeouts,
 * and the one-argument form when launching a process fails.
 */
using System;

/// <summary>
/// A <see cref="MongoServerException"/> is an exception encountered while accessing a database service.
/// </summary>
public class MongoServerException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MongoServerException"/> class.
    /// </summary>
    /// <param name="service">
    /// The database service that encountered the exception.
    /// </param>
    /// <param name="innerException">
    /// The inner exception.
    /// </param>
    public MongoServerException(IServer service, Exception innerException)
        : base("An error occurred while accessing the server.", innerException)
    {
        // Owner may be null; the one-argument constructor passes null here.
        this.Owner = service;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MongoServerException"/> class.
    /// </summary>
    /// <param name="innerException">
    /// The inner exception.
    /// </param>
    public MongoServerException(Exception innerException)
        : this(null, innerException)
    {
    }

    /// <summary>
    /// Gets the database service that encountered the exception.
    /// </summary>
    /// <value>
    /// A <see cref="IServer"/> value that specifies the database service that encountered the exception.
    /// </value>
    public IServer Owner { get; private set; }
}
