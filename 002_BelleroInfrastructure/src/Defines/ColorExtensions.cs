namespace Bellero.Infrastructure.Defines
{
    using System.Windows.Media;
    using ColorDrawing = System.Drawing.Color;

    /// <summary>
    /// Defines the <see cref="ColorExtensions" /> for color related function .
    /// </summary>
    public static class ColorExtensions
    {
        #region Methods

        /// <summary>
        /// Get the brightness of a color.
        /// </summary>
        /// <param name="color"> Specify the color to get brightness.</param>
        /// <returns> Returns the brightness. </returns>
        public static float GetBrightness(this Color color)
        {
            // System.Drawing supplies the HSL-style brightness, so the WPF color is copied channel
            // by channel; alpha is carried over but does not affect the result. Example: R=255,
            // G=0, B=0 gives (max 1 + min 0) / 2 = 0.5.
            var drawingColor = ColorDrawing.FromArgb(color.A, color.R, color.G, color.B);
            return drawingColor.GetBrightness();
        }
        #endregion
    }
}
