/*
 * Tests ScreenCopyPasteHelper.ValidateAndUpdateExpectedIDs. It renumbers copied items from a paste
 * start number, keeping their offsets from the number given as the third argument, updates the
 * folder's initial screen to match, and returns the new numbers with their types. A copy whose new
 * number it refuses is reported invalid.
 */
using System.Collections.Generic;
using Bellero.Modules.ScreenDesign.Helpers;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;
using Xunit;

namespace Bellero.Tests.ScreenDesign
{
    /// <summary>Pasting screens in the screen-design explorer: the copies take new numbers.</summary>
    public sealed class ScreenPasteNumberingTests
    {
        [Fact]
        public void PastedScreensTakeNewNumbersWithTheirSpacingAndTheFolderKeepsItsInitialScreen()
        {
            var folder = new ScreenFolderInfo { Id = 1000, InitialScreenId = 1003 };
            var first = new ScreenInfo { Id = 1001, ObjectType = ObjectType.Screen };
            var second = new ScreenInfo { Id = 1003, ObjectType = ObjectType.Screen };
            var master = new ScreenInfo { Id = 0, ObjectType = ObjectType.Screen };

            // Traced: the folder 1000 becomes 5000, 1001 becomes 5001 and 1003 becomes 5003, so
            // the gap of two is kept. The master screen's 0 is left as it is and gets no entry in
            // the expected map.
            var (valid, expected) = ScreenCopyPasteHelper.ValidateAndUpdateExpectedIDs(new UniqueObjectInfoBase[] { folder, first, second, master }, 5000, 1000);

            Assert.True(valid);
            Assert.Equal(new[] { 5000, 5001, 5003 }, new List<int>(expected.Keys));
            Assert.Equal(ObjectType.ScreenFolder, expected[5000]);
            // InitialScreenId pointed at 1003, so it follows that screen to 5003.
            Assert.Equal(5003, folder.InitialScreenId);
            Assert.Equal(5001, first.Id);
            Assert.Equal(0, master.Id);

            var tooHigh = new ScreenInfo { Id = 1500, ObjectType = ObjectType.Screen };
            // By the same offsets, 19600 + (1500 − 1000) = 20100, and this case is reported
            // invalid.
            Assert.False(ScreenCopyPasteHelper.ValidateAndUpdateExpectedIDs(new UniqueObjectInfoBase[] { tooHigh }, 19600, 1000).validate);
        }
    }
}
