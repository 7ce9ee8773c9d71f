using System;

namespace Bellero.Main
{
    /// <summary>
    /// Point struct with (int,int) fields
    /// </summary>
    [Serializable]
    public struct PlacementPoint
    {
        /// <summary>
        /// x-axis value
        /// </summary>
        public int X_Coordinate;
        /// <summary>
        /// y-axis value
        /// </summary>
        public int Y_Coordinate;

        /// <summary>
        /// Plain value holder with no validation; any int values are accepted.
        /// </summary>
        public PlacementPoint(int horizontalAxis, int verticalAxis)
        {
            X_Coordinate = horizontalAxis;
            Y_Coordinate = verticalAxis;
        }
    }

    /// <summary>
    /// Rectangle struct with (int,int,int,int) fields
    /// </summary>
    [Serializable]
    public struct PlacementRectangle
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>
        /// No check that left is less than or equal to right, or top less than or equal to bottom;
        /// values are stored exactly as given.
        /// </summary>
        public PlacementRectangle(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
