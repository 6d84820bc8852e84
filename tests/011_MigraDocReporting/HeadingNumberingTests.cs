using System.Collections.Generic;
using MigraDocReporting;
using Xunit;

namespace Tests.MigraDocReporting
{
    public class HeadingNumberingTests
    {
        private class Decimal : IHeadingLabeler
        {
            public string Format(int index) { return index.ToString(); }
        }

        [Fact]
        public void DotSeparated_JoinsLevels_AndReusesLastLabelerForDeeperLevels()
        {
            var f = new DotSeparatedNumbering(new List<IHeadingLabeler> { new UpperAlphaNumbering(), new Decimal() });
            Assert.Equal("B.2.3", f.Format(new[] { 1, 2, 3 }));
            Assert.Equal("", f.Format(new int[0]));
        }

        [Fact]
        public void DashSeparated_UsesOneLabelerPerLevel()
        {
            var f = new DashSeparatedNumbering(new List<IHeadingLabeler> { new UpperAlphaNumbering(), new Decimal() });
            Assert.Equal("A - 2", f.Format(new[] { 0, 2 }));
        }

        [Fact]
        public void UpperAlpha_GoesToTwoLettersFrom25()
        {
            var a = new UpperAlphaNumbering();
            Assert.Equal("Y", a.Format(24));
            Assert.Equal("BA", a.Format(25));
        }
    }
}
