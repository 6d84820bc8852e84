namespace Core
{
	/// <summary>
	/// MayBe - a value that may be absent. Covariant, so an IOptional of a derived type passes as one of its base.
	/// </summary>
	public interface IOptional<out T>
	{
		bool IsNull { get; }
		bool HasValue { get; }
		T Value { get; }
	}
}
