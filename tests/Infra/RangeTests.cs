/*
 * Parses selection text with Range.TryParse and checks membership through Contains, whether the
 * text is well formed or not.
 */
using Bellero.ThemesShared.Controls;
using Xunit;

namespace Bellero.Tests.Infra
{
    /// <summary>
    /// The row selection text of the tree grid: index ranges read from text such as "1..3, 7".
    /// </summary>
    public class RangeTests
    {
        [Fact]
        public void SelectionTextGivesTheRangesItNames()
        {
            // Semicolons and spaces separate items as well. The reversed "9..7" covers 7 to 9, so
            // 8 is in, while 4 and 10 fall in gaps.
            Assert.True(Range.TryParse("1..3; 9..7 12", out var ranges));

            Assert.True(ranges.Contains(1, 3));
            Assert.True(ranges.Contains(8));
            Assert.True(ranges.Contains(12));
            Assert.False(ranges.Contains(4));
            Assert.False(ranges.Contains(10));
        }

        [Fact]
        public void OneBadItemFailsTheWholeText()
        {
            // A failed parse leaves ranges null. A double range and a negative number fail too.
            Assert.False(Range.TryParse("1..3, x", out var ranges));
            Assert.Null(ranges);
            Assert.False(Range.TryParse("1..2..3", out _));
            Assert.False(Range.TryParse("-1", out _));
        }
    }
}
