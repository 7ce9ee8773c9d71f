/*
 * Shared scroll bar part names, grid row and column positions, property-name strings and limits.
 * Minimum and Maximum give a symmetric range from -300 to 300. The horizontal bar is placed at
 * column 1, row 3, and the vertical bar at column 2, row 2.
 */
namespace BRASANO.MiviTia.Defines
{
    public static class ScrollBarConstants
    {
        public const int BufferValue = 30;
        public const string HorizontalScrollBarName = "ScrollBarX";
        public const int HorizontalScrollColumn = 1;
        public const int HorizontalScrollRow = 3;
        public const double Maximum = 300;
        public const string MaximumString = "Maximum";
        public const double Minimum = -300;
        public const string MinimumString = "Minimum";
        public const string ScrollValueString = "ScrollValue";
        public const string VerticalScrollBarName = "ScrollBarY";
        public const int VerticalScrollColumn = 2;
        public const int VerticalScrollRow = 2;
    }
}
