using BRASANO.GalbeNor.Models;
using Xunit;

namespace Bellero.Tests.GalbeNor
{
    public class TextLayoutTests
    {
        // Text drawn into a box smaller than its padding keeps the padding inside the box.
        [Fact]
        public void AdaptToRangeClampsPaddingAndSpacingIntoTheBox()
        {
            var layout = new TextLayout();
            layout.SetLayoutProperties(4, 128, -3, 50, 10, 40);
            layout.SetTextProperties(60, 0, true, false);

            layout.AdaptToRange(20, 30);

            Assert.Equal(0, layout.PaddingLeft);
            Assert.Equal(30, layout.PaddingTop);
            Assert.Equal(10, layout.PaddingRight);
            Assert.Equal(30, layout.PaddingBottom);
            Assert.Equal(30, layout.LineSpacing);
        }
    }
}
