/*
 * Checks Functions.ToInt32 on strings, doubles, ints, text that is not a number, and null.
 */
namespace Bellero.Tests.Script
{
    using Bellero.ScriptServices;
    using Xunit;

    public class FunctionsTests
    {
        [Fact]
        public void ToInt32RoundsHalvesAwayFromZeroAndGivesZeroForWhatIsNoNumber()
        {
            // Halves round away from zero: 2.5 gives 3 and −2.5 gives −3, where banker's rounding
            // would give 2 and −2.
            Assert.Equal(3, Functions.ToInt32("2.5"));
            Assert.Equal(-3, Functions.ToInt32(-2.5));
            Assert.Equal(7, Functions.ToInt32(7));
            Assert.Equal(0, Functions.ToInt32("abc"));
            Assert.Equal(0, Functions.ToInt32(null));
        }
    }
}
