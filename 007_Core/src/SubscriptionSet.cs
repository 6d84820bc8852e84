/*
 * Stores keyed items and fires callbacks registered per item id. Subscriptions for a key fire when
 * an item with that id is added, and dependencies fire when it is removed. Items live in a set and
 * in an id lookup, both updated before the callbacks run, so a callback sees the change through
 * FindItem. Single and range adds and removes raise ItemsAdded or ItemsRemoved once, after all
 * items are processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Core
{
	public class SubscriptionSet<T> : SubscriptionSetBase<T>, ISubscriptionSource<T>, IEnumerable<T>
		where T : class, IKeyedItem
	{
		readonly HashSet<T> items = new HashSet<T>();
		readonly Dictionary<ulong, T> itemsById = new Dictionary<ulong, T>();
		readonly Dictionary<ulong, HashSet<Subscription>> subscriptions = new Dictionary<ulong, HashSet<Subscription>>();
		readonly Dictionary<ulong, HashSet<Subscription>> dependencies = new Dictionary<ulong, HashSet<Subscription>>();
		public event Action<IEnumerable<T>> ItemsAdded;
		public event Action<IEnumerable<T>> ItemsRemoved;
		public void AddSubscription(ulong key, Subscription subscription)
		{
			if (subscriptions.TryGetValue(key, out HashSet<Subscription> set))
			{
				set.Add(subscription);
			}
			else
			{
				subscriptions[key] = new HashSet<Subscription>
				{
					subscription
				};
			}
		}
		public void RemoveSubscription(ulong key, Subscription subscription)
		{
			// The indexer throws for a key that was never registered.
			HashSet<Subscription> set = subscriptions[key];
			set.Remove(subscription);
		}
		public void AddDependency(ulong key, Subscription subscription)
		{
			if (dependencies.TryGetValue(key, out HashSet<Subscription> set))
			{
				set.Add(subscription);
			}
			else
			{
				dependencies[key] = new HashSet<Subscription>
				{
					subscription
				};
			}
		}
		public void RemoveDependency(ulong key, Subscription subscription)
		{
			HashSet<Subscription> set = dependencies[key];
			set.Remove(subscription);
		}
		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}
		public void Add(T item)
		{
			AddItem(item);
			ItemsAdded.SafeInvoke(new T[] { item });
		}
		/// <summary>
		/// If an item is a duplicate, the earlier items stay added and no event is raised. Handlers
		/// receive the caller's sequence itself, not a copy.
		/// </summary>
		public void AddRange(IEnumerable<T> newItems)
		{
			foreach (T item in newItems)
			{
				AddItem(item);
			}
			ItemsAdded.SafeInvoke(newItems);
		}
		public void Remove(T item)
		{
			RemoveItem(item);
			ItemsRemoved.SafeInvoke(new T[] { item });
		}
		public void RemoveRange(IEnumerable<T> oldItems)
		{
			// Copies the sequence first. This lets a caller pass this set, or a lazy query over
			// it, without the removals changing what is being enumerated, and handlers see the
			// same items.
			oldItems = oldItems.ToList();
			foreach (T item in oldItems)
			{
				RemoveItem(item);
			}
			ItemsRemoved.SafeInvoke(oldItems);
		}
		public IOptional<T> FindItem(ulong key)
		{
			itemsById.TryGetValue(key, out T found);
			return new Optional<T>(found);
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		/// <summary>
		/// A duplicate throws before the id lookup changes. A different item with the same id
		/// replaces the earlier entry in the lookup.
		/// </summary>
		void AddItem(T item)
		{
			bool added = items.Add(item);
			if (!added)
			{
				throw new ArgumentException("Element already in collection: " + item);
			}
			ulong key = item.Key.Id;
			itemsById[key] = item;
			FireSubscriptions(key);
		}
		void RemoveItem(T item)
		{
			bool removed = items.Remove(item);
			if (!removed)
			{
				throw new ArgumentException("Element not in collection: " + item);
			}
			ulong key = item.Key.Id;
			itemsById.Remove(key);

			FireDependencies(key);
		}
		void FireSubscriptions(ulong key)
		{
			if (subscriptions.TryGetValue(key, out HashSet<Subscription> set))
			{
				// The copy lets callbacks add or remove subscriptions without changing the set
				// during the loop.
				List<Subscription> snapshot = set.ToList();
				foreach(Subscription subscription in snapshot)
				{
					subscription.Fire();
				}
			}
		}
		void FireDependencies(ulong key)
		{
			if (dependencies.TryGetValue(key, out HashSet<Subscription> set))
			{
				List<Subscription> snapshot = set.ToList();
				foreach (Subscription subscription in snapshot)
				{
					subscription.Fire();
				}
			}
		}
	}
}
