/*
 * Carries one non-null value of one of five types, with activeType recording which constructor,
 * and so which type parameter, was used. The fields for the other four types stay at their
 * defaults and are never returned: First through Fifth, the ItemN aliases and the implicit
 * conversions to each type parameter pass through CheckType, which throws
 * InvalidOperationException on a mismatch. Implicit conversions from each type parameter construct
 * a fresh instance. The Contains overloads let two variants, or a variant and a plain value, be
 * compared on the active value only.
 */
using System;

namespace Core
{
    public class Variant5<T1, T2, T3, T4, T5> : IVariant5<T1, T2, T3, T4, T5>
    {
        private readonly T1 first;
        private readonly T2 second;
        private readonly T3 third;
        private readonly T4 fourth;
        private readonly T5 fifth;
        /// <summary>
        /// Assigned once by the constructor that ran. It records the type parameter, not the
        /// runtime type of the value, and is the only input to IsType and CheckType.
        /// </summary>
        private readonly Type activeType;

        public Variant5(T1 value)
        {
            // Guards reference types only; for a value-type argument the comparison is never true.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            first = value;
            activeType = typeof(T1);
        }

        public Variant5(T2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            second = value;
            activeType = typeof(T2);
        }

        public Variant5(T3 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            third = value;
            activeType = typeof(T3);
        }

        public Variant5(T4 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            fourth = value;
            activeType = typeof(T4);
        }

        public Variant5(T5 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            fifth = value;
            activeType = typeof(T5);
        }

        public Type ActiveType => activeType;

        /// <summary>
        /// Example: Variant5&lt;int, string, double, bool, char&gt; built from 'x' has ActiveType
        /// char, so Fifth returns 'x' and the other four getters throw.
        /// </summary>
        public T1 First => CheckType(first);
        public T2 Second => CheckType(second);
        public T3 Third => CheckType(third);
        public T4 Fourth => CheckType(fourth);
        public T5 Fifth => CheckType(fifth);

        public bool Is<T>() => IsType<T>();
        public T1 Item1 => First;
        public T2 Item2 => Second;
        public T3 Item3 => Third;
        public T4 Item4 => Fourth;
        public T5 Item5 => Fifth;

        /// <summary>
        /// Throws when T1 is not active, so implicit use as T1 must follow an IsType&lt;T1&gt;()
        /// test.
        /// </summary>
        public static implicit operator T1(Variant5<T1, T2, T3, T4, T5> variant)
        {
            return variant.First;
        }

        public static implicit operator T2(Variant5<T1, T2, T3, T4, T5> variant)
        {
            return variant.Second;
        }

        public static implicit operator T3(Variant5<T1, T2, T3, T4, T5> variant)
        {
            return variant.Third;
        }

        public static implicit operator T4(Variant5<T1, T2, T3, T4, T5> variant)
        {
            return variant.Fourth;
        }

        public static implicit operator T5(Variant5<T1, T2, T3, T4, T5> variant)
        {
            return variant.Fifth;
        }

        public static implicit operator Variant5<T1, T2, T3, T4, T5>(T1 t1)
        {
            return new Variant5<T1, T2, T3, T4, T5>(t1);
        }

        public static implicit operator Variant5<T1, T2, T3, T4, T5>(T2 t2)
        {
            return new Variant5<T1, T2, T3, T4, T5>(t2);
        }

        public static implicit operator Variant5<T1, T2, T3, T4, T5>(T3 t3)
        {
            return new Variant5<T1, T2, T3, T4, T5>(t3);
        }

        public static implicit operator Variant5<T1, T2, T3, T4, T5>(T4 t4)
        {
            return new Variant5<T1, T2, T3, T4, T5>(t4);
        }

        public static implicit operator Variant5<T1, T2, T3, T4, T5>(T5 t5)
        {
            return new Variant5<T1, T2, T3, T4, T5>(t5);
        }

        public bool Contains(IVariant5<T1, T2, T3, T4, T5> other)
        {
            if (other == null)
            {
                return false;
            }

            // The IsType tests short-circuit, and exactly one of them is true for a constructed
            // instance. Only the matching Contains method of other is called. For example, holding
            // 7 calls only other.Contains(7), which is true when other holds the int 7.
            return (IsType<T1>() && other.Contains(first)) || (IsType<T2>() && other.Contains2(second)) || (IsType<T3>() && other.Contains3(third)) || (IsType<T4>() && other.Contains4(fourth)) || (IsType<T5>() && other.Contains5(fifth));
        }

        public bool Contains(Variant5<T1, T2, T3, T4, T5> other)
        {
            // The cast makes overload resolution choose the interface version; without it, this
            // method would call itself.
            return Contains((IVariant5<T1, T2, T3, T4, T5>)other);
        }

        public bool Contains(T1 value)
        {
            if (IsType<T1>())
            {
                // First cannot be null when T1 is active, because the constructor rejects null, so
                // Equals runs on the stored value.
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

        public bool Contains3(T3 value)
        {
            if (IsType<T3>())
            {
                return Third.Equals(value);
            }

            return false;
        }

        public bool Contains4(T4 value)
        {
            if (IsType<T4>())
            {
                return Fourth.Equals(value);
            }

            return false;
        }

        public bool Contains5(T5 value)
        {
            if (IsType<T5>())
            {
                return Fifth.Equals(value);
            }

            return false;
        }

        public bool IsType<T>()
        {
            // Needs the exact type: IsType<object>() is false even when the active type derives
            // from object.
            return typeof(T) == ActiveType;
        }

        private T CheckType<T>(T value)
        {
            // ThrowWrongType always throws, so the return below is reached only when the requested
            // type is active.
            if (ActiveType != typeof(T))
            {
                ThrowWrongType<T>(ActiveType);
            }

            return value;
        }

        private static void ThrowWrongType<T>(Type actualType)
        {
            // The message names both the active type and the requested type.
            throw new InvalidOperationException(string.Format("This instance is of type {0} (and not {1}). Never read this without checking which type is present!", actualType, typeof(T)));
        }
    }
}
