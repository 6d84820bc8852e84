/*
 * Holds exactly one non-null value of one of two types, recording which type parameter was used by
 * the constructor that ran. Every read of First, Second, Item1, Item2 or the implicit conversions
 * goes through CheckType, so reading the inactive slot throws; callers test IsType or Is first.
 * Contains compares variants by asking the other one whether it holds this instance's active
 * value.
 */
using System;

namespace Core
{
    public class Variant2<T1, T2> : IVariant2<T1, T2>
    {
        private readonly T1 first;
        private readonly T2 second;
        private readonly Type activeType;

        public Variant2(T1 value)
        {
            // Rejects null references. For a value-type argument this comparison is never true.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            first = value;
            activeType = typeof(T1);
        }

        public Variant2(T2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            second = value;
            activeType = typeof(T2);
        }

        public Type ActiveType => activeType;

        /// <summary>
        /// Example: a Variant2&lt;int, string&gt; built from "a" has ActiveType string, so Second
        /// returns "a" while First throws InvalidOperationException.
        /// </summary>
        public T1 First => CheckType(first);
        public T2 Second => CheckType(second);

        public bool Is<T>() => IsType<T>();
        public T1 Item1 => First;
        public T2 Item2 => Second;

        public static implicit operator T1(Variant2<T1, T2> variant)
        {
            return variant.First;
        }

        public static implicit operator T2(Variant2<T1, T2> variant)
        {
            return variant.Second;
        }

        public static implicit operator Variant2<T1, T2>(T1 t1)
        {
            return new Variant2<T1, T2>(t1);
        }

        public static implicit operator Variant2<T1, T2>(T2 t2)
        {
            return new Variant2<T1, T2>(t2);
        }

        public bool Contains(IVariant2<T1, T2> other)
        {
            if (other == null)
            {
                return false;
            }

            // Example: with this holding 5, the call goes to other.Contains(5), which is true only
            // if other also holds an int equal to 5; holding "x", it would return false.
            return IsType<T1>() ? other.Contains(first) : other.Contains2(second);
        }

        public bool Contains(Variant2<T1, T2> other)
        {
            // The cast selects the interface overload; without it, the call would bind to this
            // same method and recurse.
            return Contains((IVariant2<T1, T2>)other);
        }

        public bool Contains(T1 value)
        {
            if (IsType<T1>())
            {
                return First.Equals(value);
            }

            return false;
        }

        public bool Contains2(T2 value)
        {
            if (IsType<T2>())
            {
                return Second.Equals(value);
            }

            return false;
        }

        /// <summary>
        /// Compares against the declared type parameter with exact equality, so a base type or
        /// interface of the active type gives false.
        /// </summary>
        public bool IsType<T>()
        {
            return typeof(T) == ActiveType;
        }

        private T CheckType<T>(T value)
        {
            if (ActiveType != typeof(T))
            {
                ThrowWrongType<T>(ActiveType);
            }

            return value;
        }

        private static void ThrowWrongType<T>(Type actualType)
        {
            throw new InvalidOperationException(string.Format("This instance is of type {0} (and not {1}). Never read this without checking which type is present!", actualType, typeof(T)));
        }
    }
}
