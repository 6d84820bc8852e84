using System;
using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// A collection that reports added and removed items in batches.
    /// </summary>
    public interface IObservableCollection<T> : IEnumerable<T>
    {
        event Action<IEnumerable<T>> ItemsAdded;
        event Action<IEnumerable<T>> ItemsRemoved;
    }
}
