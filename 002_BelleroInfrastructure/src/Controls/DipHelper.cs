/*
 * Converts typographic points to device-independent pixels and reads the screen DPI from the main
 * window's composition target, scaled from the 96-DPI base.
 */
using System.Windows;
using System.Windows.Media;
using Bellero.Utilities;

namespace Bellero.Infrastructure.Controls
{
    public static class DipHelper
    {
        private const double DpiBase = 96.0;

        [CoverageExcludeAttribute]
        public static Point GetSystemDpi()
        {
            var systemDpi = GetSystemDpiFactor();

            // The factors are the device transform's scale, so a scale of 1.5 gives 144 DPI. With
            // no main window or composition target, both factors are 0 and the result is (0, 0).
            return new Point(systemDpi.X * DpiBase, systemDpi.Y * DpiBase);
        }

        public static double PointToDip(double point)
        {
            // A point is 1/72 inch and a DIP is 1/96 inch, so 12 points become 16 DIPs.
            return point * DpiBase / 72;
        }

        [CoverageExcludeAttribute]
        private static Point GetSystemDpiFactor()
        {
            if (null == Application.Current.MainWindow)
            {
                return new Point();
            }

            var source = PresentationSource.FromVisual(Application.Current.MainWindow);

            if (null == source?.CompositionTarget)
            {
                return new Point();
            }

            var matrix = source.CompositionTarget.TransformToDevice;

            return new Point(matrix.M11, matrix.M22);
        }
    }
}
