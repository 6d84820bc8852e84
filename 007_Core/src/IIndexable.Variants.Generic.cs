namespace Core
{
    using System;

    /// <summary>
    ///   A value that holds exactly one of twelve possible types.
    /// </summary>
    public class Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> : VariantBase12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>
    {
        // Note: Have to store a separate value for EACH ARGUMENT as the types may overlap.
        private readonly T1 _value0;

        private readonly T2 _value1;

        private readonly T3 _value2;

        private readonly T4 _value3;

        private readonly T5 _value4;

        private readonly T6 _value5;

        private readonly T7 _value6;

        private readonly T8 _value7;

        private readonly T9 _value8;

        private readonly T10 _value9;

        private readonly T11 _value10;

        private readonly T12 _value11;

        private readonly Type _type;

        public Variant12(T1 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value0 = value;
            this._type = typeof(T1);
        }

        public Variant12(T2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value1 = value;
            this._type = typeof(T2);
        }

        public Variant12(T3 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value2 = value;
            this._type = typeof(T3);
        }

        public Variant12(T4 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value3 = value;
            this._type = typeof(T4);
        }

        public Variant12(T5 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value4 = value;
            this._type = typeof(T5);
        }

        public Variant12(T6 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value5 = value;
            this._type = typeof(T6);
        }

        public Variant12(T7 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value6 = value;
            this._type = typeof(T7);
        }

        public Variant12(T8 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value7 = value;
            this._type = typeof(T8);
        }

        public Variant12(T9 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value8 = value;
            this._type = typeof(T9);
        }

        public Variant12(T10 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value9 = value;
            this._type = typeof(T10);
        }

        public Variant12(T11 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value10 = value;
            this._type = typeof(T11);
        }

        public Variant12(T12 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            this._value11 = value;
            this._type = typeof(T12);
        }

        public Type ActiveType => this._type;

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T1" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T1" />.
        /// </exception>
        public T1 Value1 => this.ReadAs(this._value0);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T2" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T2" />.
        /// </exception>
        public T2 Value2 => this.ReadAs(this._value1);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T3" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T3" />.
        /// </exception>
        public T3 Value3 => this.ReadAs(this._value2);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T4" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T4" />.
        /// </exception>
        public T4 Value4 => this.ReadAs(this._value3);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T5" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T5" />.
        /// </exception>
        public T5 Value5 => this.ReadAs(this._value4);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T6" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T6" />.
        /// </exception>
        public T6 Value6 => this.ReadAs(this._value5);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T7" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T7" />.
        /// </exception>
        public T7 Value7 => this.ReadAs(this._value6);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T8" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T8" />.
        /// </exception>
        public T8 Value8 => this.ReadAs(this._value7);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T9" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T9" />.
        /// </exception>
        public T9 Value9 => this.ReadAs(this._value8);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T10" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T10" />.
        /// </exception>
        public T10 Value10 => this.ReadAs(this._value9);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T11" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T11" />.
        /// </exception>
        public T11 Value11 => this.ReadAs(this._value10);

        /// <summary>
        ///   Returns the value stored in this instance as <typeparamref name="T12" />.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        ///   <see cref="ActiveType" /> is not <typeparamref name="T12" />.
        /// </exception>
        public T12 Value12 => this.ReadAs(this._value11);

        public bool Is<T>() => this.IsType<T>();
        public T1 Item1 => this.Value1;
        public T2 Item2 => this.Value2;
        public T3 Item3 => this.Value3;
        public T4 Item4 => this.Value4;
        public T5 Item5 => this.Value5;
        public T6 Item6 => this.Value6;
        public T7 Item7 => this.Value7;
        public T8 Item8 => this.Value8;
        public T9 Item9 => this.Value9;
        public T10 Item10 => this.Value10;
        public T11 Item11 => this.Value11;
        public T12 Item12 => this.Value12;

        public static implicit operator T1(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value1;
        }

        public static implicit operator T2(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value2;
        }

        public static implicit operator T3(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value3;
        }

        public static implicit operator T4(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value4;
        }

        public static implicit operator T5(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value5;
        }

        public static implicit operator T6(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value6;
        }

        public static implicit operator T7(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value7;
        }

        public static implicit operator T8(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value8;
        }

        public static implicit operator T9(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value9;
        }

        public static implicit operator T10(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value10;
        }

        public static implicit operator T11(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value11;
        }

        public static implicit operator T12(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> variant)
        {
            return variant.Value12;
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T1 t1)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t1);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T2 t2)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t2);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T3 t3)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t3);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T4 t4)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t4);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T5 t5)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t5);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T6 t6)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t6);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T7 t7)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t7);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T8 t8)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t8);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T9 t9)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t9);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T10 t10)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t10);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T11 t11)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t11);
        }

        public static implicit operator Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(T12 t12)
        {
            return new Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(t12);
        }

        /// <summary>
        ///   Returns a value indicating whether the specified instance is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified instance to compare against this instance.</param>
        /// <returns>A value indicating whether the specified instance is considered equal to this instance.</returns>
        public bool Contains(VariantBase12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> other)
        {
            if (other == null)
            {
                return false;
            }

            return (this.IsType<T1>() && other.Contains(this._value0)) || (this.IsType<T2>() && other.Contains2(this._value1)) || (this.IsType<T3>() && other.Contains3(this._value2)) ||
                   (this.IsType<T4>() && other.Contains4(this._value3)) || (this.IsType<T5>() && other.Contains5(this._value4)) || (this.IsType<T6>() && other.Contains6(this._value5)) ||
                   (this.IsType<T7>() && other.Contains7(this._value6)) || (this.IsType<T8>() && other.Contains8(this._value7)) || (this.IsType<T9>() && other.Contains9(this._value8)) ||
                   (this.IsType<T10>() && other.Contains10(this._value9)) || (this.IsType<T11>() && other.Contains11(this._value10)) || (this.IsType<T12>() && other.Contains12(this._value11));
        }

        /// <summary>
        ///   Returns a value indicating whether the specified instance is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified instance to compare against this instance.</param>
        /// <returns>A value indicating whether the specified instance is considered equal to this instance.</returns>
        public bool Contains(Variant12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> other)
        {
            return this.Contains((VariantBase12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>)other);
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains(T1 other)
        {
            if (this.IsType<T1>())
            {
                return this.Value1.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains2(T2 other)
        {
            if (this.IsType<T2>())
            {
                return this.Value2.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains3(T3 other)
        {
            if (this.IsType<T3>())
            {
                return this.Value3.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains4(T4 other)
        {
            if (this.IsType<T4>())
            {
                return this.Value4.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains5(T5 other)
        {
            if (this.IsType<T5>())
            {
                return this.Value5.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains6(T6 other)
        {
            if (this.IsType<T6>())
            {
                return this.Value6.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains7(T7 other)
        {
            if (this.IsType<T7>())
            {
                return this.Value7.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains8(T8 other)
        {
            if (this.IsType<T8>())
            {
                return this.Value8.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains9(T9 other)
        {
            if (this.IsType<T9>())
            {
                return this.Value9.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains10(T10 other)
        {
            if (this.IsType<T10>())
            {
                return this.Value10.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains11(T11 other)
        {
            if (this.IsType<T11>())
            {
                return this.Value11.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether the specified item is considered equal to this instance.
        /// </summary>
        /// <param name="other">The specified item to compare against this instance.</param>
        /// <returns>A value indicating whether the specified item is considered equal to this instance.</returns>
        public bool Contains12(T12 other)
        {
            if (this.IsType<T12>())
            {
                return this.Value12.Equals(other);
            }

            return false;
        }

        /// <summary>
        ///   Returns a value indicating whether
        ///   <typeparamref name= "T" />
        ///   is the same type as
        ///   <see cref="ActiveType" />.
        /// </summary>
        /// <typeparam name="T">The type to test against.</typeparam>
        /// <returns>A value indicating whether <typeparamref name="T" /> is the same type as <see cref="ActiveType" />.</returns>
        public bool IsType<T>()
        {
            return typeof(T) == this.ActiveType;
        }

        private T ReadAs<T>(T value)
        {
            if (this.ActiveType != typeof(T))
            {
                ThrowTypeMismatch<T>(this.ActiveType);
            }

            return value;
        }

        private static void ThrowTypeMismatch<T>(Type typeStored)
        {
            throw new InvalidOperationException(
                $"This instance is of type {typeStored} (and not {typeof(T)}). Never read this without checking which type is present!");
        }
    }
}
