/*
 * Holds an int kept within fixed inclusive limits. It follows the same pattern as the double
 * version. The constructor checks the start value against the limits, Validate maps any
 * out-of-range candidate to the nearest limit, the Value setter throws on an invalid value and
 * SetClamped stores the clamped one. Each accepted set raises ValueChanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Core
{
	public class BoundedInt : BoundedValueBase<int>, IBoundedValue<int>
	{
		public BoundedInt(int lowerBound, int upperBound, int initialValue)
		{
			// These two checks also reject a reversed range, since no start value can be both at
			// most the upper bound and at least a larger lower bound.
			if (initialValue > upperBound)
			{
				throw new ArgumentException("Default value is greater than the upper bound.");
			}
			if (initialValue < lowerBound)
			{
				throw new ArgumentException("Default value is smaller than the lower bound.");
			}
			defaultValue = initialValue;
			upperLimit = upperBound;
			lowerLimit = lowerBound;
			currentValue = initialValue;
		}

		int currentValue;
		readonly int defaultValue;
		readonly int lowerLimit;
		readonly int upperLimit;

		public int Value
		{
			get
			{
				return currentValue;
			}
			set
			{
				if (!Validate(value))
				{
					throw new ArgumentException("Value is out of bounds. Use IsValid to check for validity before set.");
				}
				currentValue = value;
				valueChanged.SafeInvoke();
			}
		}

		/// <summary>
		/// With limits 0 and 10, 15 gives (false, 10), -3 gives (false, 0) and 7 gives (true, 7).
		/// </summary>
		public ValidationResult<int> Validate(int candidate)
		{
			if (candidate > UpperLimit)
			{
				return new ValidationResult<int>(false, UpperLimit);
			}
			if (candidate < LowerLimit)
			{
				return new ValidationResult<int>(false, LowerLimit);
			}
			return new ValidationResult<int>(true, candidate);
		}

		public void SetClamped(int candidate)
		{
			Value = Validate(candidate).Value;
		}

		public int DefaultValue => defaultValue;
		public int LowerLimit => lowerLimit;
		public int UpperLimit => upperLimit;
		Action valueChanged;

		/// <summary>
		/// Uses the same lock-free compare-and-swap retry loop as the remove accessor below.
		/// </summary>
		public event Action ValueChanged
		{
			add
			{
				Action current = valueChanged;
				Action previous;
				do
				{
					previous = current;
					Action combined = previous + value;
					current = Interlocked.CompareExchange(ref valueChanged, combined, previous);
				} while (current != previous);
			}
			remove
			{
				Action current = valueChanged;
				Action previous;
				do
				{
					previous = current;
					Action combined = previous - value;
					current = Interlocked.CompareExchange(ref valueChanged, combined, previous);
				} while (current != previous);
			}
		}

		public override string ToString()
		{
			return string.Format("Value: {0} | LowerLimit: {1} | UpperLimit: {2}", Value, LowerLimit, UpperLimit);
		}
	}
}
