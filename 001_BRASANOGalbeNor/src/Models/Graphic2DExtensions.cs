/*
 * Reports whether a pen is dashed: non-null, with a dash style other than solid.
 */
using System.Windows;
using System.Windows.Media;

namespace BRASANO.GalbeNor.Models
{
    internal static class Graphic2DExtensions
    {
        public static bool IsPattern(this Pen pen)
        {
            return pen != null && pen.DashStyle != null && pen.DashStyle != DashStyles.Solid;
        }
    }
}
