using System;
using System.Collections.Generic;

namespace Core
{
	/// <summary>
	/// A set of keyed items that reports added and removed items in batches and fires
	/// subscriptions when an item with a key appears and dependencies when it goes.
	/// </summary>
	public interface ISubscriptionSource<out T> : IEnumerable<T>
	{
		event Action<IEnumerable<T>> ItemsAdded;
		event Action<IEnumerable<T>> ItemsRemoved;
		void AddSubscription(ulong key, Subscription subscription);
		void RemoveSubscription(ulong key, Subscription subscription);
		void AddDependency(ulong key, Subscription subscription);
		void RemoveDependency(ulong key, Subscription subscription);
		IOptional<T> FindItem(ulong key);
	}
}
