namespace Core
{
	/// <summary>
	/// Base of the bounded values (BoundedInt, BoundedDouble).
	/// </summary>
	public abstract class BoundedValueBase<T>
	{
	}
}
