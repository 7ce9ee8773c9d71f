/*
 * Tests IncrementExpression, which numbers copies of a name by raising the number in it by the
 * step for each copy, and raises Incremented when the step changes.
 */
namespace Bellero.Tests.Script
{
    using Bellero.SharedInterfaces.Helper;
    using Xunit;

    public class IncrementExpressionTests
    {
        [Fact]
        public void TheNumberOfTheNameGrowsForEachCopy()
        {
            var increment = new IncrementExpression("Folder.Var09.Field", 7, "Variable");

            // The number 09 in the middle of the path rises by one for each copy, 9 + 1 = 10 and
            // then 11, keeping two digits and the text around it.
            Assert.Equal("Folder.Var10.Field", increment.NextString(1));
            Assert.Equal("Folder.Var11.Field", increment.NextString(2));
        }

        [Fact]
        public void ANameWithoutANumberGetsOneAndAStepChangeIsAnnounced()
        {
            var increment = new IncrementExpression("Lamp", 0, "Variable");
            var announced = false;
            increment.Incremented += (s, e) => announced = true;

            increment.Step = 5;

            Assert.True(announced);
            // "Lamp" has no number, so counting starts from 0: copy 2 with step 5 gives 0 + 2 × 5
            // = 10.
            Assert.Equal("Lamp10", increment.NextString(2));
        }
    }
}
