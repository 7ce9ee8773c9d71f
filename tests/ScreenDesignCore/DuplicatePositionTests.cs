/*
 * Checks ObjectPositionInfo.GetNewPositionInfo for BottomToLeft duplication, where copies fill a
 * column downward and then continue in the next column to the left.
 */
using System.Windows;
using Bellero.Modules.ScreenDesign.ViewModels;
using Xunit;

namespace Bellero.Tests.ScreenDesignCore
{
    public class DuplicatePositionTests
    {
        [Fact]
        public void ACopyOfAColumnFirstDuplicateGoesDownItsColumnThenToTheNextColumnLeft()
        {
            // Three copies a column, the selection 50 wide and 20 high, 10 and 5 apart.
            var positionInfo = new ObjectPositionInfo("Canvas", new Rect(0, 0, 50, 20))
            {
                Direction = DuplicateDirection.BottomToLeft,
                YDirectionCount = 3,
                XDirectionSpacing = 10,
                YDirectionSpacing = 5
            };

            // Traced for index 4 with 3 copies a column: column 4 / 3 = 1 and row 4 % 3 = 1. The X
            // margin is −(50 + 10) × 1 = −60 and the Y margin is (20 + 5) × 1 = 25.
            var fifth = positionInfo.GetNewPositionInfo(4);

            Assert.Equal(-60, fifth.XMargin);
            Assert.Equal(25, fifth.YMargin);
        }
    }
}
