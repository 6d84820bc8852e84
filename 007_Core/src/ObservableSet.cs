/*
 * Keeps distinct items in a HashSet and reports each change through ItemsAdded or ItemsRemoved,
 * passing only the items whose membership actually changed. The single-item overloads call
 * SafeInvoke only when the HashSet reports a change. The batch overloads collect the changed items
 * and call SafeInvoke once with that list, even when the list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Core
{
    public class ObservableSet<T> : IObservableCollection<T>, IMutableCollection<T>, IReadOnlyCollection<T>
    {
        private readonly HashSet<T> items = new HashSet<T>();

        #region events
        public event Action<IEnumerable<T>> ItemsAdded;

        public event Action<IEnumerable<T>> ItemsRemoved;
        #endregion

        #region IReadOnlyCollection
        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Int32 Count
        {
            get { return items.Count; }
        }
        #endregion

        public void Add(T item)
        {
            if (items.Add(item))
                ItemsAdded.SafeInvoke(new[] { item });
        }

        // ReSharper disable PossibleMultipleEnumeration
        public void Add(IEnumerable<T> newItems)
        {
            // Materialises the input once so it is enumerated a single time; an input that is
            // already an array is used as is.
            var added = newItems as T[] ?? newItems.ToArray();
            var inserted = new List<T>();
            foreach (var item in added)
            {
                if (items.Add(item))
                    inserted.Add(item);
            }

            // Also called when nothing was inserted. For example, adding {1, 1} to a set that
            // already holds 1 passes an empty list, while adding it to an empty set passes [1].
            ItemsAdded.SafeInvoke(inserted);
        }

        public void Remove(T item)
        {
            if (items.Remove(item))
                ItemsRemoved.SafeInvoke(new[] { item });
        }

        public void Remove(IEnumerable<T> oldItems)
        {
            var removed = oldItems as T[] ?? oldItems.ToArray();
            var deleted = new List<T>();
            foreach (var item in removed)
            {
                if (items.Remove(item))
                    deleted.Add(item);
            }

            // As with adding, this is called even when the list is empty, for example when none of
            // the given items were present.
            ItemsRemoved.SafeInvoke(deleted);
        }
        // ReSharper restore PossibleMultipleEnumeration
    }
}
