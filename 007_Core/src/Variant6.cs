/*
 * Keeps one non-null value of one of six types, storing it in the field for its type and recording
 * that type parameter in activeType. All six typed getters, their ItemN aliases and the implicit
 * conversions to each type parameter route through CheckType. A read of any inactive slot
 * therefore throws InvalidOperationException instead of returning a default. Implicit conversions
 * from each type parameter build a new instance. Contains compares the active value against
 * another variant, which it asks through the Contains method for this instance's active type, or
 * against a plain value of one type.
 */
using System;

namespace Core
{
    public class Variant6<T1, T2, T3, T4, T5, T6> : IVariant6<T1, T2, T3, T4, T5, T6>
    {
        private readonly T1 first;
        private readonly T2 second;
        private readonly T3 third;
        private readonly T4 fourth;
        private readonly T5 fifth;
        private readonly T6 sixth;
        /// <summary>
        /// Set exactly once, by whichever constructor ran. It holds the declared type parameter,
        /// not the runtime type of the value, and it drives every type check in the class.
        /// </summary>
        private readonly Type activeType;

        public Variant6(T1 value)
        {
            // Throws ArgumentNullException for a null reference. For value-type arguments the
            // comparison is never true, so nothing is rejected.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            first = value;
            activeType = typeof(T1);
        }

        public Variant6(T2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            second = value;
            activeType = typeof(T2);
        }

        public Variant6(T3 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            third = value;
            activeType = typeof(T3);
        }

        public Variant6(T4 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            fourth = value;
            activeType = typeof(T4);
        }

        public Variant6(T5 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            fifth = value;
            activeType = typeof(T5);
        }

        public Variant6(T6 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            sixth = value;
            activeType = typeof(T6);
        }

        public Type ActiveType => activeType;

        /// <summary>
        /// Example: Variant6&lt;int, string, double, bool, char, long&gt; built from 5L has
        /// ActiveType long, so Sixth returns 5 while First through Fifth throw.
        /// </summary>
        public T1 First => CheckType(first);
        public T2 Second => CheckType(second);
        public T3 Third => CheckType(third);
        public T4 Fourth => CheckType(fourth);
        public T5 Fifth => CheckType(fifth);
        public T6 Sixth => CheckType(sixth);

        public bool Is<T>() => IsType<T>();
        public T1 Item1 => First;
        public T2 Item2 => Second;
        public T3 Item3 => Third;
        public T4 Item4 => Fourth;
        public T5 Item5 => Fifth;
        public T6 Item6 => Sixth;

        /// <summary>
        /// Converting to a type that is not active throws, so an implicit use as T1 should be
        /// preceded by IsType&lt;T1&gt;() or Is&lt;T1&gt;().
        /// </summary>
        public static implicit operator T1(Variant6<T1, T2, T3, T4, T5, T6> variant)
        {
            return variant.First;
        }

        public static implicit operator T2(Variant6<T1, T2, T3, T4, T5, T6> variant)
        {
            return variant.Second;
        }

        public static implicit operator T3(Variant6<T1, T2, T3, T4, T5, T6> variant)
        {
            return variant.Third;
        }

        public static implicit operator T4(Variant6<T1, T2, T3, T4, T5, T6> variant)
        {
            return variant.Fourth;
        }

        public static implicit operator T5(Variant6<T1, T2, T3, T4, T5, T6> variant)
        {
            return variant.Fifth;
        }

        public static implicit operator T6(Variant6<T1, T2, T3, T4, T5, T6> variant)
        {
            return variant.Sixth;
        }

        /// <summary>
        /// Each implicit conversion from a type parameter creates a new instance and applies the
        /// same null check as the constructor.
        /// </summary>
        public static implicit operator Variant6<T1, T2, T3, T4, T5, T6>(T1 t1)
        {
            return new Variant6<T1, T2, T3, T4, T5, T6>(t1);
        }

        public static implicit operator Variant6<T1, T2, T3, T4, T5, T6>(T2 t2)
        {
            return new Variant6<T1, T2, T3, T4, T5, T6>(t2);
        }

        public static implicit operator Variant6<T1, T2, T3, T4, T5, T6>(T3 t3)
        {
            return new Variant6<T1, T2, T3, T4, T5, T6>(t3);
        }

        public static implicit operator Variant6<T1, T2, T3, T4, T5, T6>(T4 t4)
        {
            return new Variant6<T1, T2, T3, T4, T5, T6>(t4);
        }

        public static implicit operator Variant6<T1, T2, T3, T4, T5, T6>(T5 t5)
        {
            return new Variant6<T1, T2, T3, T4, T5, T6>(t5);
        }

        public static implicit operator Variant6<T1, T2, T3, T4, T5, T6>(T6 t6)
        {
            return new Variant6<T1, T2, T3, T4, T5, T6>(t6);
        }

        public bool Contains(IVariant6<T1, T2, T3, T4, T5, T6> other)
        {
            if (other == null)
            {
                return false;
            }

            // Exactly one IsType test is true for any constructed instance, and the &&
            // short-circuits the rest, so other is queried once at most. For example, holding "a"
            // calls only other.Contains2("a"), which is true only when other is also a string
            // variant equal to "a".
            return (IsType<T1>() && other.Contains(first)) || (IsType<T2>() && other.Contains2(second)) || (IsType<T3>() && other.Contains3(third)) || (IsType<T4>() && other.Contains4(fourth)) || (IsType<T5>() && other.Contains5(fifth)) || (IsType<T6>() && other.Contains6(sixth));
        }

        public bool Contains(Variant6<T1, T2, T3, T4, T5, T6> other)
        {
            // The cast to the interface selects the other overload; without it, the call binds to
            // this method and recurses indefinitely.
            return Contains((IVariant6<T1, T2, T3, T4, T5, T6>)other);
        }

        public bool Contains(T1 value)
        {
            if (IsType<T1>())
            {
                // Safe to call Equals on First here: when T1 is active the stored value was
                // checked for null at construction.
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

        public bool Contains6(T6 value)
        {
            if (IsType<T6>())
            {
                return Sixth.Equals(value);
            }

            return false;
        }

        public bool IsType<T>()
        {
            // An exact match on the declared type parameter, so an interface or base type of the
            // active type returns false.
            return typeof(T) == ActiveType;
        }

        private T CheckType<T>(T value)
        {
            // ThrowWrongType always throws, so the return below runs only for the active type.
            if (ActiveType != typeof(T))
            {
                ThrowWrongType<T>(ActiveType);
            }

            return value;
        }

        private static void ThrowWrongType<T>(Type actualType)
        {
            // The message reports both the active type and the type that was requested.
            throw new InvalidOperationException(string.Format("This instance is of type {0} (and not {1}). Never read this without checking which type is present!", actualType, typeof(T)));
        }
    }
}
