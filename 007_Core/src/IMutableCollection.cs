using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// A collection that takes items one at a time or in batches.
    /// </summary>
    public interface IMutableCollection<T>
    {
        void Add(T item);
        void Add(IEnumerable<T> newItems);
        void Remove(T item);
        void Remove(IEnumerable<T> oldItems);
    }
}
