using System;

namespace BRASANO.MiviTia.Helpers
{
    /// <summary>
    /// The zoom that shows a whole screen in the editor's visible area.
    /// </summary>
    public static class FitScreen
    {
        /// <summary>
        /// The largest scale at which a screen of <paramref name="screenWidth"/> x <paramref name="screenHeight"/>
        /// fits into <paramref name="viewWidth"/> x <paramref name="viewHeight"/>. Without a size on either side
        /// there is nothing to fit, and <paramref name="currentScale"/> stays.
        /// </summary>
        public static double GetFitToScreenValue(double currentScale, double viewHeight, int screenHeight, double viewWidth, int screenWidth)
        {
            if (screenHeight <= 0 || screenWidth <= 0 || viewHeight <= 0 || viewWidth <= 0
                || double.IsNaN(viewHeight) || double.IsNaN(viewWidth))
            {
                return currentScale;
            }

            return Math.Min(viewHeight / screenHeight, viewWidth / screenWidth);
        }
    }
}
