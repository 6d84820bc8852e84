/*
 * Tests for Core value types: sequential UniqueIds with separate long and int ranges, Optional and
 * its extension methods on optionals and nullables, BoundedInt and BoundedDouble with clamping and
 * change events, and a ValidatedValueBase subclass that snaps to a fixed set of values. Each test
 * checks results and exception types, and counts ValueChanged calls to see which writes are
 * reported.
 */
using System;
using System.Collections.Generic;
using Core;
using Xunit;

namespace Tests.Core
{
    public class ValueTests
    {
        [Fact]
        public void UniqueIds()
        {
            var a = new UniqueId();
            var b = new UniqueId();
            Assert.NotEqual(a, b);
            Assert.True(a != b);
            // Consecutive ids differ by one and start at 2^32 or higher. That is beyond the range
            // of int, and IntId is expected to throw for them.
            Assert.Equal(a.LongId + 1, b.LongId);
            Assert.True(a.LongId >= 1L << 32);
            Assert.Throws<Exception>(() => a.IntId);
            // NewIntId hands out ids of 1 or more that can be read through IntId, and each call
            // gives a different one.
            var small = UniqueId.NewIntId();
            Assert.True(small.IntId >= 1);
            Assert.NotEqual(small.IntId, UniqueId.NewIntId().IntId);
            Assert.False(a == null);
            // Adding a twice leaves two entries, so equality and hashing go by the id's value.
            var ids = new HashSet<UniqueId> { a, b, a };
            Assert.Equal(2, ids.Count);
        }

        [Fact]
        public void OptionalAndExtensions()
        {
            // A plain string converts implicitly to an Optional that holds it.
            Optional<string> some = "abc";
            var none = Optional<string>.Empty();
            Assert.True(some.HasValue);
            Assert.True(none.IsNull);
            Assert.Equal(some, Optional<string>.Of("abc"));
            Assert.Equal(none, new Optional<string>(null));
            Assert.Throws<InvalidOperationException>(() => none.Value);
            Assert.Equal("abc", some.Unwrap());
            // Unwrap on an empty optional throws, using the given text as the message.
            Assert.Equal("gone", Assert.Throws<InvalidOperationException>(() => none.Unwrap("gone")).Message);
            Assert.Equal("ABC", some.Bind(s => s.ToUpper()).Value);
            Assert.True(none.Bind(s => s.ToUpper()).IsNull);
            Assert.Equal(3, some.SelectToNullable(s => s.Length));
            Assert.Null(none.SelectToNullable(s => s.Length));
            Assert.Equal("4", ((int?)4).SelectToOptional(i => i.ToString()).Value);
            Assert.True(((int?)null).Bind(i => (IOptional<string>)new Optional<string>("x")).IsNull);
            // Bind with a function that returns int maps 4 to 5 and gives back a nullable.
            Assert.Equal(5, ((int?)4).Bind(i => i + 1));
            Assert.Throws<InvalidOperationException>(() => ((int?)null).Unwrap());
            // covariance: an optional of a derived type passes as one of its base
            IOptional<object> asObject = some;
            Assert.Equal("abc", asObject.Value);
        }

        [Fact]
        public void BoundedValuesClampAndNotify()
        {
            var i = new BoundedInt(0, 10, 5);
            int changes = 0;
            Action count = () => changes++;
            i.ValueChanged += count;
            // 42 is above the range 0..10, so the value becomes 10, which counts as the first
            // change.
            i.SetClamped(42);
            Assert.Equal(10, i.Value);
            // Validate returns a result that is false as a bool but still carries the nearest
            // valid value, here 0 for -1.
            Assert.False(i.Validate(-1));
            Assert.Equal(0, i.Validate(-1).Value);
            // An out-of-range write through Value throws and is not counted. The write of 3 is the
            // second change, and the write of 4 after unsubscribing is not seen.
            Assert.Throws<ArgumentException>(() => i.Value = 11);
            i.Value = 3;
            Assert.Equal(2, changes);
            i.ValueChanged -= count;
            i.Value = 4;
            Assert.Equal(2, changes);

            var d = new BoundedDouble(-1, 1, 0.5);
            d.ValueChanged += count;
            d.SetClamped(double.NegativeInfinity);
            Assert.Equal(-1, d.Value);
            // NaN is replaced by the third constructor argument, 0.5. The moves to -1 and back to
            // 0.5 bring the count to 4.
            d.SetClamped(double.NaN);
            Assert.Equal(0.5, d.Value);
            Assert.Equal(4, changes);
            // The constructor rejects a starting value outside the range or a NaN bound.
            Assert.Throws<ArgumentException>(() => new BoundedDouble(0, 1, 2));
            Assert.Throws<ArgumentException>(() => new BoundedDouble(double.NaN, 1, 0));
            Assert.Throws<ArgumentException>(() => new BoundedInt(0, 1, -1));

            // DoubleParameter(default, min, max) clamps what it is given
            var p = new DoubleParameter(0.5, 0, 1);
            Assert.Equal(0.5, (double)p);
            // Unlike BoundedInt, the Value setter here clamps 7 to the maximum of 1 instead of
            // throwing.
            p.Value = 7;
            Assert.Equal(1, p.Value);
        }

        /// <summary>
        /// The valid values are 1, 2, 4 and 8, starting at 2. FindNearestValid only returns 2, 4 or
        /// 8, sending anything below 3 to 2 and anything from 6 up to 8.
        /// </summary>
        class Steps : ValidatedValueBase<int>
        {
            public Steps() : base(new[] { 1, 2, 4, 8 }, 2) { }
            protected override int FindNearestValid(int value)
            {
                return value < 3 ? 2 : value < 6 ? 4 : 8;
            }
        }

        [Fact]
        public void ValidatedValueTakesNearestValid()
        {
            var steps = new Steps();
            int changes = 0;
            steps.ValueChanged += () => changes++;
            Assert.True(steps.Validate(4));
            // 5 maps to 4, and that is the only change counted; the rejected write of 3 below
            // throws InvalidOperationException and leaves both the value and the count as they
            // were.
            steps.SetNearestValid(5);
            Assert.Equal(4, steps.Value);
            Assert.Throws<InvalidOperationException>(() => steps.Value = 3);
            Assert.Equal(1, changes);
        }
    }
}
