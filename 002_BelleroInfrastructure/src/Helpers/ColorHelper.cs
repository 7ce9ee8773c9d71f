/*
 * Builds a ColorElement from an integer that is either looked up as a colour id in the selected
 * colour set or used directly as a packed colour value.
 */
using System;
using System.Windows.Media;
using Bellero.CommonControls;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;

namespace Bellero.Infrastructure.Helpers
{
    public class ColorHelper
    {
        public static ColorElement GetResetColorElement(bool enabled, IColorSetManager colorSetManager, int value)
        {
            ColorElement newColorElement;
            if (enabled)
            {
                byte[] bytes = BitConverter.GetBytes(colorSetManager.GetColorSet(colorSetManager.SelectedColorSetId).GetColorValue(value));
                // On little-endian machines bytes[2], [1] and [0] are the high-to-low colour
                // bytes, so 0x00FF8000 gives R=FF, G=80 and B=00, and the top byte is ignored.
                newColorElement = new ColorElement(Color.FromRgb(bytes[2], bytes[1], bytes[0]), value) { UseColorId = true };
            }
            else
            {
                byte[] bytes = BitConverter.GetBytes(value);
                newColorElement = new ColorElement(Color.FromRgb(bytes[2], bytes[1], bytes[0]));
            }
            return newColorElement;
        }
    }
}
