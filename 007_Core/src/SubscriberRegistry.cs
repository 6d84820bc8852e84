/*
 * Maps ulong keys to handler delegates held as object, for the buses that pass this registry in.
 * Every method takes the registry's own SpinLock, so buses on different threads may share one
 * registry, and the dictionary holds handlers strongly while the registry lives.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Core
{
    public sealed class SubscriberRegistry
    {
        SpinLock spinLock;
        readonly Dictionary<ulong, object> handlers = new Dictionary<ulong, object>();

        internal void Store(object handler, ulong id)
        {
            bool success = false;
            try
            {
                spinLock.Enter(ref success);
                handlers[id] = handler;
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        internal ulong Detach(object handler, IEnumerable<ulong> ids)
        {
            bool success = false;
            try
            {
                spinLock.Enter(ref success);
                foreach (var id in ids)
                {
                    // The indexer throws KeyNotFoundException for a key the dictionary lacks, and
                    // delegate Equals matches on method and target.
                    if (handlers[id].Equals(handler))
                    {
                        handlers.Remove(id);
                        return id;
                    }
                }
                throw new Exception("Tried to detach not subscribed event: " + handler);
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }

        internal object Fetch(ulong id)
        {
            bool success = false;
            try
            {
                spinLock.Enter(ref success);
                // The value is read before finally releases the lock; an unknown key throws
                // KeyNotFoundException.
                return handlers[id];
            }
            finally
            {
                if (success)
                    spinLock.Exit(false);
            }
        }
    }
}
