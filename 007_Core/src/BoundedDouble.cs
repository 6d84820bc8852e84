/*
 * Holds a double that must stay within fixed lower and upper limits, and rejects NaN and
 * infinities. The constructor checks the limits and the starting value once. After that, Validate
 * is the single check: the Value setter throws on a value it rejects, and SetClamped uses its
 * replacement value instead. Each accepted set raises ValueChanged, whose handlers are added and
 * removed without locks.
 */
using System;
using System.Threading;
namespace Core
{
	/// <summary>
	/// Note on the use of double.Max and double.Min for lower and upper limits: double.Min and double.Max are not infinity.
	/// </summary>
	public class BoundedDouble : BoundedValueBase<double>, IBoundedValue<double>
	{
		public BoundedDouble(double lowerBound, double upperBound, double initialValue)
		{
			if(double.IsInfinity(initialValue))
			{
				throw new ArgumentException("Invalid parameter: Infinity");
			}
			// NaN fails every comparison, so a NaN start value passes these two checks and is
			// caught only by the NaN checks below. A reversed range always throws here: with lower
			// 5 and upper 1, any start value is either above 1 or below 5.
			if (initialValue > upperBound)
			{
				throw new ArgumentException("Default value is greater than the upper bound.");
			}
			if (initialValue < lowerBound)
			{
				throw new ArgumentException("Default value is smaller than the lower bound.");
			}

			if (double.IsNaN(lowerBound))
			{
				throw new ArgumentException("Invalid parameter: NaN");
			}
			if (double.IsNaN(upperBound))
			{
				throw new ArgumentException("Invalid parameter: NaN");
			}
			if (double.IsNaN(initialValue))
			{
				throw new ArgumentException("Invalid parameter: NaN");
			}
			if (double.IsInfinity(lowerBound))
			{
				throw new ArgumentException("Invalid parameter: Infinity");
			}
			if (double.IsInfinity(upperBound))
			{
				throw new ArgumentException("Invalid parameter: Infinity");
			}
			defaultValue = initialValue;
			upperLimit = upperBound;
			lowerLimit = lowerBound;
			currentValue = initialValue;
		}

		double currentValue;
		readonly double lowerLimit;
		readonly double upperLimit;
		readonly double defaultValue;

		public double Value
		{
			get
			{
				return currentValue;
			}
			set
			{
				// The setter rejects exactly what Validate marks invalid. It raises the event on
				// every accepted set, even when the value does not change.
				if (!Validate(value))
				{
					throw new ArgumentException("Value is out of bounds. Use IsValid to check for validity before set.");
				}
				currentValue = value;
				valueChanged.SafeInvoke();
			}
		}
		public double LowerLimit => lowerLimit;
		public double UpperLimit => upperLimit;
		public double DefaultValue => defaultValue;
		/// <summary>
		/// Returns a validity flag plus a replacement value. NaN maps to the default, positive
		/// infinity and values above the range map to the upper limit, and negative infinity and
		/// values below map to the lower limit. With limits 0 and 10, 12 gives (false, 10).
		/// </summary>
		public ValidationResult<double> Validate(double candidate)
		{
			if (double.IsNaN(candidate))
			{
				return new ValidationResult<double>(false, DefaultValue);
			}
			if (double.IsPositiveInfinity(candidate))
			{
				return new ValidationResult<double>(false, UpperLimit);
			}
			if (double.IsNegativeInfinity(candidate))
			{
				return new ValidationResult<double>(false, LowerLimit);
			}
			if (candidate > UpperLimit)
			{
				return new ValidationResult<double>(false, UpperLimit);
			}
			if (candidate < LowerLimit)
			{
				return new ValidationResult<double>(false, LowerLimit);
			}
			return new ValidationResult<double>(true, candidate);
		}
		/// <summary>
		/// Does not throw, because the replacement is always a limit, the checked default or an
		/// in-range candidate.
		/// </summary>
		public void SetClamped(double candidate)
		{
			ValidationResult<double> result = Validate(candidate);
			Value = result.Value;
		}
		Action valueChanged;
		/// <summary>
		/// Each attempt combines a snapshot of the handlers and swaps the result in only if the
		/// field still holds that snapshot. If another thread changed it in between, the loop
		/// retries.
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
