/*
 * Holds one non-null value of one of four types in a matching field, and records the chosen type
 * parameter in activeType. Every typed read, ItemN alias and implicit conversion to a type
 * parameter checks activeType through CheckType and throws InvalidOperationException on a
 * mismatch. Because of this, IsType or Is should be tested before reading. The implicit
 * conversions from each type create a new instance. Contains checks whether another variant, or a
 * plain value, matches the active value.
 */
using System;

namespace Core
{
    public class Variant4<T1, T2, T3, T4> : IVariant4<T1, T2, T3, T4>
    {
        private readonly T1 first;
        private readonly T2 second;
        private readonly T3 third;
        private readonly T4 fourth;
        /// <summary>
        /// Fixed at construction. IsType and CheckType compare against it, and it holds the type
        /// parameter rather than the value's runtime type.
        /// </summary>
        private readonly Type activeType;

        public Variant4(T1 value)
        {
            // Only reference-type arguments can be null here; the check never fires for value
            // types.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            first = value;
            activeType = typeof(T1);
        }

        public Variant4(T2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            second = value;
            activeType = typeof(T2);
        }

        public Variant4(T3 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            third = value;
            activeType = typeof(T3);
        }

        public Variant4(T4 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            fourth = value;
            activeType = typeof(T4);
        }

        public Type ActiveType => activeType;

        /// <summary>
        /// Example: Variant4&lt;int, string, double, bool&gt; built from true has ActiveType bool,
        /// so Fourth returns true, while First, Second and Third throw.
        /// </summary>
        public T1 First => CheckType(first);
        public T2 Second => CheckType(second);
        public T3 Third => CheckType(third);
        public T4 Fourth => CheckType(fourth);

        public bool Is<T>() => IsType<T>();
        public T1 Item1 => First;
        public T2 Item2 => Second;
        public T3 Item3 => Third;
        public T4 Item4 => Fourth;

        /// <summary>
        /// A conversion to an inactive type throws at run time, so an assignment such as int i =
        /// variant fails unless T1 is active.
        /// </summary>
        public static implicit operator T1(Variant4<T1, T2, T3, T4> variant)
        {
            return variant.First;
        }

        public static implicit operator T2(Variant4<T1, T2, T3, T4> variant)
        {
            return variant.Second;
        }

        public static implicit operator T3(Variant4<T1, T2, T3, T4> variant)
        {
            return variant.Third;
        }

        public static implicit operator T4(Variant4<T1, T2, T3, T4> variant)
        {
            return variant.Fourth;
        }

        public static implicit operator Variant4<T1, T2, T3, T4>(T1 t1)
        {
            return new Variant4<T1, T2, T3, T4>(t1);
        }

        public static implicit operator Variant4<T1, T2, T3, T4>(T2 t2)
        {
            return new Variant4<T1, T2, T3, T4>(t2);
        }

        public static implicit operator Variant4<T1, T2, T3, T4>(T3 t3)
        {
            return new Variant4<T1, T2, T3, T4>(t3);
        }

        public static implicit operator Variant4<T1, T2, T3, T4>(T4 t4)
        {
            return new Variant4<T1, T2, T3, T4>(t4);
        }

        public bool Contains(IVariant4<T1, T2, T3, T4> other)
        {
            if (other == null)
            {
                return false;
            }

            // At most one clause passes its IsType test, so the other variant is asked about only
            // the active value. For example, with this holding 2.5, only other.Contains3(2.5)
            // runs, and the result is true when other holds the double 2.5.
            return (IsType<T1>() && other.Contains(first)) || (IsType<T2>() && other.Contains2(second)) || (IsType<T3>() && other.Contains3(third)) || (IsType<T4>() && other.Contains4(fourth));
        }

        public bool Contains(Variant4<T1, T2, T3, T4> other)
        {
            // The cast binds the call to the interface overload; passing other uncast would select
            // this method again and recurse without end.
            return Contains((IVariant4<T1, T2, T3, T4>)other);
        }

        public bool Contains(T1 value)
        {
            if (IsType<T1>())
            {
                // First is non-null by construction when T1 is active, so Equals is called on a
                // real instance.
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

        public bool IsType<T>()
        {
            // Uses exact equality with the declared type parameter, so a base type of the active
            // type does not match.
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
