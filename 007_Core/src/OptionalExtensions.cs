using System;
using System.Collections.Generic;

namespace Core
{
	/// <summary>
	/// Extensions for MayBe.
	/// </summary>
	public static class OptionalExtensions
	{
		/// <summary>
		/// Get the value of the MayBe.
		/// </summary>
		public static T Unwrap<T>(this IOptional<T> optional, string message = "This MayBe cannot be null at this point.") where T : class
		{
			if (!optional.IsNull)
			{
				return optional.Value;
			}
			throw new InvalidOperationException(message);
		}
		/// <summary>
		/// Get the underlying value of the nullable.
		/// </summary>
		public static T Unwrap<T>(this T? nullable, string message = "This nullable is expected to have a value at this point.") where T : struct
		{
			if (!nullable.HasValue)
			{
				throw new InvalidOperationException(message);
			}
			return nullable.GetValueOrDefault();
		}

		/// <summary>
		/// If the value contained in the MayBe is not null, apply the function, and return that result.
		/// If the value was null, return a null MayBe.
		/// </summary>
		public static IOptional<TResult> Bind<TSource, TResult>(this IOptional<TSource> optional, Func<TSource, TResult> selector) where TSource : class where TResult : class
		{
			Optional<TResult> result = (optional.IsNull) ? new Optional<TResult>() : new Optional<TResult>(selector(optional.Value));
			return result;
		}
		/// <summary>
		/// If the value contained in the nullable is not null, apply a the function, and return that result.
		/// If the value was null, return a null MayBe.
		/// </summary>
		public static TResult? Bind<TSource, TResult>(this TSource? nullable, Func<TSource, TResult> selector) where TSource : struct where TResult : struct
		{
			if (!nullable.HasValue)
			{
				return null;
			}
			return selector(nullable.Value);
		}
		///  If the value contained in the MayBe is not null, apply a nullable function, and return that result.
		/// If the value was null, return a null value.
		public static TResult? Bind<TSource, TResult>(this IOptional<TSource> optional, Func<TSource, TResult?> selector) where TSource : class where TResult : struct
		{
			if (!optional.IsNull)
			{
				return selector(optional.Value);
			}
			return null;
		}
		/// <summary>
		///  If the value contained in the MayBe is not null, apply the function, and return that result.
		/// If the value was null, return new.
		public static IOptional<TResult> Bind<TSource, TResult>(this IOptional<TSource> optional, Func<TSource, IOptional<TResult>> selector) where TSource : class where TResult : class
		{
			if (!optional.IsNull)
			{
				return selector(optional.Value);
			}
			return new Optional<TResult>();
		}
		/// <summary>
		/// If the value contained in the nullable is not null, apply a nullable function, and return that result,
		/// If the value was null, return a null value.
		/// </summary>
		public static TResult? Bind<TSource, TResult>(this TSource? nullable, Func<TSource, TResult?> selector) where TSource : struct where TResult : struct
		{
			if (!nullable.HasValue)
			{
				return null;
			}
			return selector(nullable.Value);
		}
		/// <summary>
		///  If the value contained in the nullable is not null, apply the function, and return that result.
		///  If the value was null, return new.
		public static IOptional<TResult> Bind<TSource, TResult>(this TSource? nullable, Func<TSource, IOptional<TResult>> selector) where TSource : struct where TResult : class
		{
			if (!nullable.HasValue)
			{
				return new Optional<TResult>();
			}
			return selector(nullable.Value);
		}
		#region |   MIXED   |

		/// <summary>
		/// If the value contained in the MayBe is not null, apply the function, and return that result.
		/// If the value was null, return a null MayBe.
		public static TResult? SelectToNullable<TSource, TResult>(this IOptional<TSource> optional, Func<TSource, TResult> selector) where TSource : class where TResult : struct
		{
			if (!optional.IsNull)
			{
				return selector(optional.Value);
			}
			return null;
		}
		/// <summary>
		/// If the value contained in the nullable is not null, apply a the function, and return that result.
		/// If the value was null, return a null MayBe.
		public static IOptional<TResult> SelectToOptional<TSource, TResult>(this TSource? nullable, Func<TSource, TResult> selector) where TSource : struct where TResult : class
		{
			Optional<TResult> result = (!nullable.HasValue) ? new Optional<TResult>() : new Optional<TResult>(selector(nullable.Value));
			return result;
		}
		#endregion
	}
}
