namespace Core
{
	/// <summary>
	/// Base of the subscription sources that join other sources (CompositeCollection).
	/// </summary>
	abstract class CompositeBase<T> where T : class, IKeyedItem
	{
	}
}
