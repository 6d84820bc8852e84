/*
 * Wraps a reference that may be absent. Passing null, calling Empty or using the default struct
 * all give an empty instance, and Value throws on an empty instance.
 */
using System;

namespace Core
{
	/// <summary>
	/// MayBe - Implements the MayBe pattern.
	/// </summary>
	public readonly struct Optional<T> : IOptional<T> where T : class
	{
		readonly T item;
		readonly bool hasItem;

		public Optional(T value)
		{
			if (value == null)
			{
				item = null;
				hasItem = false;
				return;
			}
			item = value;
			hasItem = true;
		}

		public override string ToString()
		{
			if (IsNull)
			{
				return $"None<{typeof(T)}";
			}
			return $"Some {item}";
		}

		public T Value
		{
			get
			{
				if (item == null)
				{
					throw new InvalidOperationException("Never request Value when its null. Always check IsNull or IsNotNull first.");
				}
				return item;
			}
		}
		public bool HasValue => hasItem;
		public bool IsNull => !HasValue;
		public static implicit operator Optional<T>(T value) => new Optional<T>(value);
		public static Optional<T> Empty() => new Optional<T>();
		public static Optional<T> Of(T value) => new Optional<T>(value);
		/// <summary>
		/// Two empty instances are equal to each other. Otherwise both must hold values that are
		/// equal by the value's own Equals, and empty instances hash to 0.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is Optional<T> other))
			{
				return false;
			}
			if (IsNull && other.IsNull)
			{
				return true;
			}
			return HasValue && other.HasValue && Value.Equals(other.Value);
		}
		public override int GetHashCode()
		{
			return IsNull ? 0 : Value.GetHashCode();
		}
	}
}
