/*
 * Tests for the Core variant types, which hold exactly one value in one of two to fourteen typed
 * slots. Match returns the result of the function for the held slot, MatchAsync does the same with
 * tasks, and Switch runs an action. Construction and implicit conversion pick the slot from the
 * argument's static type, and reads of any other slot throw.
 */
using System;
using System.Threading.Tasks;
using Core;
using Xunit;

namespace Tests.Core
{
    public class VariantTests
    {
        [Fact]
        public void SmallVariantsSwitchAndMatch()
        {
            // Implicit conversion picks the slot from the type: 5 goes to int and "five" goes to
            // string.
            Variant2<int, string> number = 5;
            Variant2<int, string> text = "five";
            Assert.Equal(10, number.Match(n => n * 2, s => -1));
            Assert.Equal(4, text.Match(n => n * 2, s => s.Length));
            string seen = null;
            text.Switch(n => seen = "int", s => seen = s);
            Assert.Equal("five", seen);

            // 'x' is a char, so it lands in the sixth slot, and only the sixth function runs.
            var v6 = new Variant6<int, string, double, long, bool, char>('x');
            Assert.Equal("char x", v6.Match(a => "int", b => "string", c => "double", d => "long", e => "bool", f => "char " + f));
            // Each function returns a task that has already completed, so Result returns at once
            // with "double" for 1.5.
            Assert.Equal("double", new Variant6<int, string, double, long, bool, char>(1.5)
                .MatchAsync(a => Task.FromResult("int"), b => Task.FromResult("string"), c => Task.FromResult("double"),
                    d => Task.FromResult("long"), e => Task.FromResult("bool"), f => Task.FromResult("char")).Result);
        }

        [Fact]
        public void LargeVariantsSwitchAndMatch()
        {
            // 2.5m is a decimal, the tenth slot, so the tenth function formats it.
            var v13 = new Variant13<int, string, double, long, short, byte, char, bool, float, decimal, uint, ulong, sbyte>(2.5m);
            Assert.Equal("decimal 2.5", v13.Match(a => "int", b => "string", c => "double", d => "long", e => "short", f => "byte",
                g => "char", h => "bool", i => "float", j => "decimal " + j, k => "uint", l => "ulong", m => "sbyte"));

            var v11 = new Variant11<int, string, double, long, short, byte, char, bool, float, decimal, uint>("b");
            string seen = null;
            v11.Switch(a => seen = "int", b => seen = "string " + b, c => seen = "double", d => seen = "long", e => seen = "short",
                f => seen = "byte", g => seen = "char", h => seen = "bool", i => seen = "float", j => seen = "decimal", k => seen = "uint");
            Assert.Equal("string b", seen);

            // The cast picks the sbyte constructor (slot thirteen) rather than int, and m passes
            // -3 through unchanged.
            var v14 = new Variant14<int, string, double, long, short, byte, char, bool, float, decimal, uint, ulong, sbyte, object>((sbyte)-3);
            Assert.Equal(-3, v14.Match(a => 1, b => 2, c => 3, d => 4, e => 5, f => 6, g => 7, h => 8, i => 9, j => 10,
                k => 11, l => 12, m => (int)m, n => 14));
        }

        [Fact]
        public void VariantRules()
        {
            // only the held slot can be read; null is refused; Contains compares the held value only
            Variant3<int, string, double> v = "a";
            Assert.Throws<InvalidOperationException>(() => v.Item1);
            Assert.Throws<InvalidOperationException>(() => (int)v);
            Assert.Throws<ArgumentNullException>(() => new Variant3<int, string, double>((string)null));
            Assert.True(v.Contains2("a"));
            Assert.False(v.Contains3(1.0));
            // The two variants hold different slots, so Contains is false even though both are
            // Variant2<string, int>.
            Assert.False(new Variant2<string, int>("a").Contains(new Variant2<string, int>(0)));
            Assert.True(v.Is<string>());
            Assert.False(v.Is<int>());
            // 7L selects the long slot, the fourth, so Contains4 matches, while reading Value1
            // throws.
            var v12 = new Variant12<int, string, double, long, short, byte, char, bool, float, decimal, uint, ulong>(7L);
            Assert.True(v12.Contains4(7L));
            Assert.Throws<InvalidOperationException>(() => v12.Value1);
        }
    }
}
