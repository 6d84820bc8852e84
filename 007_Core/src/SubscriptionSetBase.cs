namespace Core
{
	/// <summary>
	/// Base of the leaf subscription sources (SubscriptionSet).
	/// </summary>
	public abstract class SubscriptionSetBase<T> where T : class, IKeyedItem
	{
	}
}
