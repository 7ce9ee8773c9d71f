namespace Bellero.CommonControls.Utility
{
    using System.Globalization;
    using System.Windows.Media;

    /// <summary>
    /// Reads the HTML color codes that ColorPicker's ColorCode holds.
    /// </summary>
    public static class ColorUtility
    {
        /// <summary>
        /// Reads "#RRGGBB" or the short "#RGB" (each digit doubled) as an opaque color.
        /// Anything else gives false and leaves color black.
        /// </summary>
        public static bool TryToColorFromHtml(string html, out Color color)
        {
            color = Colors.Black;

            if (string.IsNullOrEmpty(html) || html[0] != '#')
            {
                return false;
            }

            string digits = html.Substring(1);

            if (digits.Length == 3)
            {
                digits = new string(new[] { digits[0], digits[0], digits[1], digits[1], digits[2], digits[2] });
            }

            int value;

            if (digits.Length != 6 || !int.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
            {
                return false;
            }

            color = Color.FromRgb((byte)(value >> 16), (byte)(value >> 8), (byte)value);

            return true;
        }
    }
}
