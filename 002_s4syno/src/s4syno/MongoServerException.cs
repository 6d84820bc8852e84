/*
 * Exception for failures while starting or using the server, optionally carrying the storage
 * client involved; the single-argument form leaves Server null.
 */
using System;
using s4sy;

namespace s4syno
{
    public class MongoServerException
    : Exception
    {
        public MongoServerException(IStorageClient repository, Exception exception)
            : base("An error occurred while accessing the server.", exception)
        {
            this.Server = repository;
        }

        public MongoServerException(Exception exception)
            : this(null, exception)
        {
        }

        public IStorageClient Server { get; private set; }
    }
}
