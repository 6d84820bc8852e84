using System;

namespace Core
{
	/// <summary>
	/// A value held between a lower and an upper limit.
	/// </summary>
	public interface IBoundedValue<T>
	{
		T Value { get; set; }
		T DefaultValue { get; }
		T LowerLimit { get; }
		T UpperLimit { get; }
		event Action ValueChanged;
		ValidationResult<T> Validate(T candidate);
		void SetClamped(T candidate);
	}
}
