/*
 * Tests the heading-number formatters: each separator class builds a label from a list of
 * per-level counts, one labeler per level. A letter labeler or the decimal labeler turns each
 * 1-based count into text. NumberingState keeps the counters that these formatters receive as an
 * array.
 */
using System.Collections.Generic;
using MigraDocReporting;
using Xunit;

namespace Tests.MigraDocReporting
{
    public class HeadingNumberingTests
    {
        [Fact]
        public void DotSeparated_JoinsLevels_AndReusesLastLabelerForDeeperLevels()
        {
            // Two labelers cover three levels: "A" for level one, and the decimal labeler serves
            // both deeper levels, giving "A.2.3". An empty array yields "".
            var f = new DotSeparatedNumbering(new List<IHeadingLabeler> { new UpperAlphaNumbering(), new DecimalNumberPart() });
            Assert.Equal("A.2.3", f.Format(new[] { 1, 2, 3 }));
            Assert.Equal("", f.Format(new int[0]));
        }

        [Fact]
        public void DashSeparated_UsesOneLabelerPerLevel()
        {
            // Dash form puts " - " between levels and nothing after the last.
            var f = new DashSeparatedNumbering(new List<IHeadingLabeler> { new UpperAlphaNumbering(), new DecimalNumberPart() });
            Assert.Equal("A - 2", f.Format(new[] { 1, 2 }));
        }

        [Fact]
        public void UpperAlpha_GoesFromAToZ_ThenTwoLettersFrom27()
        {
            var a = new UpperAlphaNumbering();
            // Counts are 1-based: 1 is "A", 26 is "Z", and 27 rolls over to "AA". The lower-case
            // labeler gives the same letters in lower case.
            Assert.Equal("A", a.Format(1));
            Assert.Equal("Z", a.Format(26));
            Assert.Equal("AA", a.Format(27));
            Assert.Equal("aa", new LowerAlphaNumbering().Format(27));
        }

        [Fact]
        public void SpaceSeparated_EndsEveryLevelWithASpace_AndDecimalRejectsZero()
        {
            var f = new SpaceSeparatedNumbering(new List<IHeadingLabeler> { new DecimalNumberPart(), new LowerAlphaNumbering() });
            // Each level is followed by a space, the last one too, so {1, 2} gives "1 b ".
            Assert.Equal("1 b ", f.Format(new[] { 1, 2 }));
            // Assert.Throws requires exactly System.Exception, not a subclass.
            Assert.Throws<System.Exception>(() => new DecimalNumberPart().Format(0));
        }

        [Fact]
        public void NumberingState_RestartsDeeperLevelAfterAscend()
        {
            var n = new NumberingState();
            // Increment sets level one to 1, Descend opens level two, and two Increments raise it
            // to 2.
            n.Increment(); n.Descend(); n.Increment(); n.Increment();
            Assert.Equal(new[] { 1, 2 }, n.Snapshot);
            // Ascend returns to level one, which goes to 2. Descending again restarts the deeper
            // level, so it reads 1, not 3.
            n.Ascend(); n.Increment(); n.Descend(); n.Increment();
            Assert.Equal(new[] { 2, 1 }, n.Snapshot);
        }
    }
}
