using BRASANO.GalbeNor.Defines.Drawing;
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

        // A decorated numeric text keeps its value: float-auto pads the fraction, not the integer
        // part, and a hex value with letters is not hidden as zero.
        [Fact]
        public void NumericDecoratorKeepsTheValue()
        {
            Assert.Equal("1.500", Decorate("1.5", true, NumericDisplayFormat.NumericDisplayFormat_FloatAuto, 5));
            Assert.Equal("FF", Decorate("FF", false, NumericDisplayFormat.NumericDisplayFormat_Hex, 0));
        }

        private static string Decorate(string text, bool displayZero, NumericDisplayFormat format, int integerDigits) =>
            (string)typeof(TextLayout).Assembly.GetType("BRASANO.GalbeNor.Models.DrawingUtilities.TextDecoratorHelper")
                .GetMethod("Decorator").Invoke(null, new object[] { text, displayZero, true, format, integerDigits, false, false });
    }
}
