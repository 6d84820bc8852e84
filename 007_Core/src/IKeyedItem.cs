namespace Core
{
	/// <summary>
	/// The key an item is found by in a SubscriptionSet.
	/// </summary>
	public interface IItemKey
	{
		ulong Id { get; }
	}

	/// <summary>
	/// An item that carries a key, so that subscriptions can wait for it by Key.Id.
	/// </summary>
	public interface IKeyedItem
	{
		IItemKey Key { get; }
	}
}
