/*
 * Presents several subscription sources as one source. Subscriptions and dependencies registered
 * here are recorded per key and passed on to every attached source. Attach replays the records
 * onto a new source, so the order of attaching and registering does not matter. The sources' add
 * and remove events are re-raised as this collection's own. Attaching or detaching a source raises
 * these events with that source's whole contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
namespace Core
{
	/// <summary>
	/// Represents a collection of enumerables. MAY not be the most efficient to traverse if there are a lot of enumerables, because it must traverse all.
	/// </summary>
	class CompositeCollection<T> : CompositeBase<T>, ISubscriptionSource<T>, IEnumerable<T>
		where T:class, IKeyedItem
	{
		readonly List<ISubscriptionSource<T>> sources = new List<ISubscriptionSource<T>>();
		public event Action<IEnumerable<T>> ItemsAdded;
		/// <summary>
		/// These records let Attach and Detach replay each registration onto a source that joins or
		/// leaves later.
		/// </summary>
		readonly Dictionary<ulong, HashSet<Subscription>> subscriptions = new Dictionary<ulong, HashSet<Subscription>>();
		readonly Dictionary<ulong, HashSet<Subscription>> dependencies = new Dictionary<ulong, HashSet<Subscription>>();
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
			foreach (ISubscriptionSource<T> source in sources)
			{
				source.AddSubscription(key, subscription);
			}
		}
		public void RemoveSubscription(ulong key, Subscription subscription)
		{
			// The indexer throws if the key was never registered. A key whose set becomes empty
			// stays in the dictionary.
			HashSet<Subscription> set = subscriptions[key];
			set.Remove(subscription);
			foreach (ISubscriptionSource<T> source in sources)
			{
				source.RemoveSubscription(key, subscription);
			}
		}
		public void AddDependency(ulong key, Subscription subscription)
		{
			if(dependencies.TryGetValue(key, out HashSet<Subscription> set))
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
			foreach(ISubscriptionSource<T> source in sources)
			{
				source.AddDependency(key, subscription);
			}
		}
		public void RemoveDependency(ulong key, Subscription subscription)
		{
			HashSet<Subscription> set = dependencies[key];
			set.Remove(subscription);
			foreach(ISubscriptionSource<T> source in sources)
			{
				source.RemoveDependency(key, subscription);
			}
		}
		/// <summary>
		/// Sources are searched in the order they were attached, and the first match wins. If no
		/// source holds the key, an empty optional is returned.
		/// </summary>
		public IOptional<T> FindItem(ulong key)
		{
			foreach (ISubscriptionSource<T> source in sources)
			{
				IOptional<T> found = source.FindItem(key);
				if (found.HasValue)
				{
					return found;
				}
			}
			return new Optional<T>(null);
		}
		/// <summary>
		/// The chain covers only the sources attached when this is called. Each source's items are
		/// read lazily as the enumeration reaches them.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			IEnumerable<T> all = new List<T>();
			foreach (ISubscriptionSource<T> source in sources)
			{
				all = all.Concat(source);
			}
			return all.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// The source is added to the list only after its handlers are hooked and the registrations
		/// are replayed. ItemsAdded is then raised with everything the source already holds.
		/// </summary>
		public void Attach<TItem>(ISubscriptionSource<TItem> source) where TItem : class, T
		{
			source.ItemsAdded += OnItemsAdded;
			source.ItemsRemoved += OnItemsRemoved;
			foreach(ulong key in subscriptions.Keys)
			{
				foreach(Subscription subscription in subscriptions[key])
				{
					source.AddSubscription(key, subscription);
				}
			}
			foreach(ulong key in dependencies.Keys)
			{
				foreach(Subscription subscription in dependencies[key])
				{
					source.AddDependency(key, subscription);
				}
			}
			sources.Add(source);
			OnItemsAdded(source);
		}
		/// <summary>
		/// Unhooks the handlers first, so the source's own events no longer reach this collection.
		/// The source's items are reported as removed.
		/// </summary>
		public void Detach<TItem>(ISubscriptionSource<TItem> source) where TItem : class, T
		{
			source.ItemsAdded -= OnItemsAdded;
			source.ItemsRemoved -= OnItemsRemoved;
			foreach (ulong key in subscriptions.Keys)
			{
				foreach (Subscription subscription in subscriptions[key])
				{
					source.RemoveSubscription(key, subscription);
				}
			}
			foreach (ulong key in dependencies.Keys)
			{
				foreach (Subscription subscription in dependencies[key])
				{
					source.RemoveDependency(key, subscription);
				}
			}
			sources.Remove(source);
			OnItemsRemoved(source);
		}

		void OnItemsAdded(IEnumerable<T> items)
		{
			ItemsAdded.SafeInvoke(items);
		}
		void OnItemsRemoved(IEnumerable<T> items)
		{
			ItemsRemoved.SafeInvoke(items);
		}
	}
}
