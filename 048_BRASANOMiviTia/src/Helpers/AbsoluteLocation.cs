/*
 * A mutable value pair of WPF Points: a center and a top-left corner.
 */
using System.Windows;

namespace BRASANO.MiviTia.Helpers
{
    public struct AbsoluteLocation
    {
        public Point Center;
        public Point TopLeft;
    }
}
