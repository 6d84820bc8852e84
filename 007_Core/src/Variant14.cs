/*
 * Holds exactly one value out of fourteen possible option types, and tags it with the Type of the
 * option it was constructed from. Every constructor, and the implicit conversion from each option
 * type that calls it, rejects null, writes one backing field and sets storedType to that option's
 * type parameter; the other thirteen fields stay at their default. Reading goes through ValueN or
 * ItemN, which call CheckedValue and throw InvalidOperationException unless the requested option
 * is the stored one, so callers test HoldsType or Is before reading. Comparisons between two
 * variants pass this instance's stored field into the other variant's matching ContainsValueN
 * method.
 */
using System;

namespace Core
{
    /// <summary>
    /// Fields are readonly and assigned once per constructor, so an instance never changes which
    /// option it holds. The discriminator is a Type, not a position, and every accessor checks its
    /// own type parameter against it.
    /// </summary>
    public class Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> : Variant14Base<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>
    {
        /// <summary>
        /// Fourteen slots, one per option. Only the slot named by storedType is meaningful;
        /// CheckedValue stops reads of the others, which would otherwise return a default value.
        /// </summary>
        private readonly TOption01 value1;
        private readonly TOption02 value2;
        private readonly TOption03 value3;
        private readonly TOption04 value4;
        private readonly TOption05 value5;
        private readonly TOption06 value6;
        private readonly TOption07 value7;
        private readonly TOption08 value8;
        private readonly TOption09 value9;
        private readonly TOption10 value10;
        private readonly TOption11 value11;
        private readonly TOption12 value12;
        private readonly TOption13 value13;
        private readonly TOption14 value14;

        /// <summary>
        /// This is the tag written by each constructor. It is the static option type parameter, not
        /// the runtime type of the value. A derived object passed to the TOption01 constructor is
        /// still tagged typeof(TOption01), and HoldsType of the derived type returns false.
        /// </summary>
        private readonly Type storedType;

        /// <summary>
        /// Which of the fourteen constructors runs is decided at compile time from the argument's
        /// static type. That choice fixes both the filled slot and the tag.
        /// </summary>
        public Variant14(TOption01 value)
        {
            // The null check means the filled slot is never null, so later Equals calls on it
            // cannot throw. With a non-nullable value type argument the check never fires; with a
            // Nullable type argument it fires when no value is present.
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value1 = value;
            // This tag is what Value1 checks later; every other accessor now throws for this
            // instance.
            this.storedType = typeof(TOption01);
        }

        /// <summary>
        /// Option 2 repeats the pattern with value2 and typeof(TOption02); the constructors through
        /// option 14 do the same for their slots.
        /// </summary>
        public Variant14(TOption02 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value2 = value;
            this.storedType = typeof(TOption02);
        }

        public Variant14(TOption03 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value3 = value;
            this.storedType = typeof(TOption03);
        }

        public Variant14(TOption04 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value4 = value;
            this.storedType = typeof(TOption04);
        }

        public Variant14(TOption05 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value5 = value;
            this.storedType = typeof(TOption05);
        }

        public Variant14(TOption06 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value6 = value;
            this.storedType = typeof(TOption06);
        }

        public Variant14(TOption07 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value7 = value;
            this.storedType = typeof(TOption07);
        }

        public Variant14(TOption08 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value8 = value;
            this.storedType = typeof(TOption08);
        }

        public Variant14(TOption09 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value9 = value;
            this.storedType = typeof(TOption09);
        }

        public Variant14(TOption10 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value10 = value;
            this.storedType = typeof(TOption10);
        }

        public Variant14(TOption11 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value11 = value;
            this.storedType = typeof(TOption11);
        }

        public Variant14(TOption12 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value12 = value;
            this.storedType = typeof(TOption12);
        }

        public Variant14(TOption13 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value13 = value;
            this.storedType = typeof(TOption13);
        }

        /// <summary>
        /// This is the final option constructor. Across all fourteen, each sets one slot plus the
        /// tag and nothing else.
        /// </summary>
        public Variant14(TOption14 value)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            this.value14 = value;
            this.storedType = typeof(TOption14);
        }

        /// <summary>
        /// Read by HoldsType and CheckedValue; callers can also use it to branch on the held option
        /// by comparing against typeof of an option type.
        /// </summary>
        public Type StoredType => storedType;

        /// <summary>
        /// Each accessor forwards its slot to CheckedValue, which infers its type argument from the
        /// slot, so Value1 compares the tag with typeof(TOption01). Example: for a variant built
        /// from a TOption05 value, Value5 returns it and Value1 throws InvalidOperationException,
        /// so the default sitting in value1 is never exposed.
        /// </summary>
        public TOption01 Value1 => this.CheckedValue(value1);

        public TOption02 Value2 => this.CheckedValue(value2);

        public TOption03 Value3 => this.CheckedValue(value3);

        public TOption04 Value4 => this.CheckedValue(value4);

        public TOption05 Value5 => this.CheckedValue(value5);

        public TOption06 Value6 => this.CheckedValue(value6);

        public TOption07 Value7 => this.CheckedValue(value7);

        public TOption08 Value8 => this.CheckedValue(value8);

        public TOption09 Value9 => this.CheckedValue(value9);

        public TOption10 Value10 => this.CheckedValue(value10);

        public TOption11 Value11 => this.CheckedValue(value11);

        public TOption12 Value12 => this.CheckedValue(value12);

        public TOption13 Value13 => this.CheckedValue(value13);

        /// <summary>
        /// Value14 obeys the same rule as the other accessors.
        /// </summary>
        public TOption14 Value14 => this.CheckedValue(value14);

        /// <summary>
        /// Same test as HoldsType. It matches only the exact stored option type, so an interface or
        /// base type of that option yields false.
        /// </summary>
        public bool Is<TVariant>() => this.HoldsType<TVariant>();
        /// <summary>
        /// The ItemN names just forward to ValueN, so they throw in exactly the same cases.
        /// </summary>
        public TOption01 Item1 => this.Value1;
        public TOption02 Item2 => this.Value2;
        public TOption03 Item3 => this.Value3;
        public TOption04 Item4 => this.Value4;
        public TOption05 Item5 => this.Value5;
        public TOption06 Item6 => this.Value6;
        public TOption07 Item7 => this.Value7;
        public TOption08 Item8 => this.Value8;
        public TOption09 Item9 => this.Value9;
        public TOption10 Item10 => this.Value10;
        public TOption11 Item11 => this.Value11;
        public TOption12 Item12 => this.Value12;
        public TOption13 Item13 => this.Value13;
        public TOption14 Item14 => this.Value14;

        /// <summary>
        /// The conversion to TOption01 reads Value1. An implicit assignment from a variant that
        /// holds a different option therefore throws InvalidOperationException at the assignment.
        /// Passing a null variant fails when Value1 is accessed.
        /// </summary>
        public static implicit operator TOption01(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value1;
        }

        public static implicit operator TOption02(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value2;
        }

        public static implicit operator TOption03(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value3;
        }

        public static implicit operator TOption04(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value4;
        }

        public static implicit operator TOption05(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value5;
        }

        public static implicit operator TOption06(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value6;
        }

        public static implicit operator TOption07(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value7;
        }

        public static implicit operator TOption08(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value8;
        }

        public static implicit operator TOption09(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value9;
        }

        public static implicit operator TOption10(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value10;
        }

        public static implicit operator TOption11(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value11;
        }

        public static implicit operator TOption12(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value12;
        }

        public static implicit operator TOption13(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value13;
        }

        /// <summary>
        /// Like every outbound conversion above, this one succeeds only when the variant holds
        /// TOption14.
        /// </summary>
        public static implicit operator TOption14(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> variant)
        {
            return variant.Value14;
        }

        /// <summary>
        /// The inbound conversion just invokes the matching constructor. A null option value
        /// converted implicitly therefore raises ArgumentNullException instead of yielding a
        /// variant with no value.
        /// </summary>
        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption01 t1)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t1);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption02 t2)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t2);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption03 t3)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t3);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption04 t4)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t4);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption05 t5)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t5);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption06 t6)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t6);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption07 t7)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t7);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption08 t8)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t8);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption09 t9)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t9);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption10 t10)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t10);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption11 t11)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t11);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption12 t12)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t12);
        }

        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption13 t13)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t13);
        }

        /// <summary>
        /// This inbound conversion from TOption14 is the last of fourteen, one per option type.
        /// </summary>
        public static implicit operator Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(TOption14 t14)
        {
            return new Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>(t14);
        }

        /// <summary>
        /// Decides whether two variants hold equal values of the same option. This instance selects
        /// its own option and asks the argument to compare that option's value; a null argument
        /// gives false.
        /// </summary>
        public bool ContainsValue(Variant14Base<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> value)
        {
            if (value is null)
                return false;

            // Each clause checks HoldsType for its option before touching the argument, and &&
            // skips the call for every option this instance does not hold. Option 1 uses the plain
            // ContainsValue overload taking TOption01, while options 2 to 14 use the numbered
            // methods. Example: if this holds "x" as option 3, the third clause calls
            // value.ContainsValue3("x") and returns its result.
            return (this.HoldsType<TOption01>() && value.ContainsValue(value1)) || (this.HoldsType<TOption02>() && value.ContainsValue2(value2)) || (this.HoldsType<TOption03>() && value.ContainsValue3(value3)) || (this.HoldsType<TOption04>() && value.ContainsValue4(value4)) || (this.HoldsType<TOption05>() && value.ContainsValue5(value5)) || (this.HoldsType<TOption06>() && value.ContainsValue6(value6)) || (this.HoldsType<TOption07>() && value.ContainsValue7(value7)) || (this.HoldsType<TOption08>() && value.ContainsValue8(value8)) || (this.HoldsType<TOption09>() && value.ContainsValue9(value9)) || (this.HoldsType<TOption10>() && value.ContainsValue10(value10)) || (this.HoldsType<TOption11>() && value.ContainsValue11(value11)) || (this.HoldsType<TOption12>() && value.ContainsValue12(value12)) || (this.HoldsType<TOption13>() && value.ContainsValue13(value13)) || (this.HoldsType<TOption14>() && value.ContainsValue14(value14));
        }

        /// <summary>
        /// Overload for the concrete Variant14 type; it forwards to the version that takes the base
        /// type.
        /// </summary>
        public bool ContainsValue(Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14> value)
        {
            // Without this cast the call would resolve to this same overload and recurse without
            // end, overflowing the stack.
            return this.ContainsValue((Variant14Base<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>)value);
        }

        /// <summary>
        /// Returns false straight away unless option 1 is stored. Otherwise it calls Equals on the
        /// stored value, which the constructor guarantees is non-null, so a null argument yields
        /// whatever that value's Equals returns for null.
        /// </summary>
        public bool ContainsValue(TOption01 value)
        {
            // Value1 repeats the tag check inside CheckedValue. That check cannot fail here,
            // because HoldsType has just matched the tag.
            if (this.HoldsType<TOption01>())
                return Value1.Equals(value);

            return false;
        }

        /// <summary>
        /// The numbered name selects the slot explicitly, so overload resolution on the argument
        /// type plays no part in choosing between options.
        /// </summary>
        public bool ContainsValue2(TOption02 value)
        {
            if (this.HoldsType<TOption02>())
                return Value2.Equals(value);

            return false;
        }

        public bool ContainsValue3(TOption03 value)
        {
            if (this.HoldsType<TOption03>())
                return Value3.Equals(value);

            return false;
        }

        public bool ContainsValue4(TOption04 value)
        {
            if (this.HoldsType<TOption04>())
                return Value4.Equals(value);

            return false;
        }

        public bool ContainsValue5(TOption05 value)
        {
            if (this.HoldsType<TOption05>())
                return Value5.Equals(value);

            return false;
        }

        public bool ContainsValue6(TOption06 value)
        {
            if (this.HoldsType<TOption06>())
                return Value6.Equals(value);

            return false;
        }

        public bool ContainsValue7(TOption07 value)
        {
            if (this.HoldsType<TOption07>())
                return Value7.Equals(value);

            return false;
        }

        public bool ContainsValue8(TOption08 value)
        {
            if (this.HoldsType<TOption08>())
                return Value8.Equals(value);

            return false;
        }

        public bool ContainsValue9(TOption09 value)
        {
            if (this.HoldsType<TOption09>())
                return Value9.Equals(value);

            return false;
        }

        public bool ContainsValue10(TOption10 value)
        {
            if (this.HoldsType<TOption10>())
                return Value10.Equals(value);

            return false;
        }

        public bool ContainsValue11(TOption11 value)
        {
            if (this.HoldsType<TOption11>())
                return Value11.Equals(value);

            return false;
        }

        public bool ContainsValue12(TOption12 value)
        {
            if (this.HoldsType<TOption12>())
                return Value12.Equals(value);

            return false;
        }

        public bool ContainsValue13(TOption13 value)
        {
            if (this.HoldsType<TOption13>())
                return Value13.Equals(value);

            return false;
        }

        /// <summary>
        /// This is the last typed comparison. As with the others, a variant that holds any other
        /// option returns false without comparing.
        /// </summary>
        public bool ContainsValue14(TOption14 value)
        {
            if (this.HoldsType<TOption14>())
                return Value14.Equals(value);

            return false;
        }

        /// <summary>
        /// Exact equality between typeof(TVariant) and the tag. Inheritance, interfaces and the
        /// value's runtime type do not take part.
        /// </summary>
        public bool HoldsType<TVariant>()
        {
            return typeof(TVariant) == this.StoredType;
        }

        /// <summary>
        /// Every ValueN read passes through here. TVariant comes from the slot argument, so the tag
        /// is compared with that slot's declared option type.
        /// </summary>
        private TVariant CheckedValue<TVariant>(TVariant value)
        {
            // The helper below always throws, so reaching the return means the tag matched.
            if (this.StoredType != typeof(TVariant))
                Variant14<TOption01, TOption02, TOption03, TOption04, TOption05, TOption06, TOption07, TOption08, TOption09, TOption10, TOption11, TOption12, TOption13, TOption14>.ThrowWrongType<TVariant>(this.StoredType);
            return value;
        }

        /// <summary>
        /// Formats the InvalidOperationException message with the stored tag and the requested
        /// type. Example: a variant built from an int but read as a string option reports
        /// System.Int32 as stored and System.String as requested.
        /// </summary>
        private static void ThrowWrongType<TInstance>(Type storedType)
        {
            throw new InvalidOperationException(string.Format("This instance is of type {0} (and not {1}). Never read this without checking which type is present!", (object)storedType, (object)typeof(TInstance)));
        }
    }
}
