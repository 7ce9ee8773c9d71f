namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    using System;
    using System.Windows;

    /// <summary>
    /// Class for calculating fill level.
    /// </summary>
    internal class FillLevelHelper
    {
        /// <summary>
        /// The horizontal fill level. 0 <= this.horizontalFill <= 100
        /// </summary>
        private int horizontalFill = 100;

        /// <summary>
        /// The vertical fill level. 0 <= this.verticalFill <= 100.
        /// </summary>
        private int verticalFill = 100;

        /// <summary>
        /// The horizontal start point. Allowed values are define in StartPointHorizon. default fill is left to right.
        /// </summary>
        private int horizontalStartPoint;

        /// <summary>
        /// The vertical start point. Allowed values are define in StartPointVertical. default fill is top to bottom.
        /// </summary>
        private int verticalStartPoint;

        /// <summary>
        /// max Position.
        /// </summary>
        private Point maxPosition;

        /// <summary>
        /// min Position.
        /// </summary>
        private Point minPosition;

        /// <summary>
        /// sets the rect.
        /// </summary>
        /// <param name="x">x coordinate of rect.</param>
        /// <param name="y">y coordinate of rect.</param>
        /// <param name="width">width of rect.</param>
        /// <param name="height">Height of rect.</param>
        /// <returns>rect.</returns>
        public Rect ClipRect(double x, double y, double width, double height)
        {
            // Fill levels are percentages of the given box. They are clamped here on each call,
            // not when stored, so SetFillLevel keeps out-of-range input as given. Until
            // SetFillLevel is called, both levels are 100 and the whole box comes back.
            Rect clipRect = new Rect(x, y, width, height);
            double fillW = 0.0;
            double fillH = 0.0;
            int hz = this.horizontalFill;
            int vt = this.verticalFill;

            // Start points outside 0..3 fall back to the left case.
            switch (this.horizontalStartPoint)
            {
                case 1: // center
                    {
                        hz = RangeCheck(hz, 0, 100);
                        // The fill is centred in the box. Width 200 at level 50 gives a fill 100
                        // wide, shifted 50 to the right.
                        fillW = width * (hz / 100.0);
                        clipRect.X = clipRect.X + ((width - fillW) / 2);
                        clipRect.Width = fillW;
                        break;
                    }

                case 2: // center right to left
                    {
                        // Here the sign picks the direction. A positive level grows rightward from
                        // the middle and a negative one leftward, each up to half the width. Width
                        // 200 at level -50 gives X + 50 and width 50.
                        hz = RangeCheck(hz, -100, 100);

                        if (hz > 0)
                        {
                            clipRect.X = clipRect.X + (width / 2);
                            clipRect.Width = (width / 2) * (hz / 100.0);
                        }
                        else
                        {
                            hz = hz * -1;
                            fillW = (width / 2) * (hz / 100.0);
                            clipRect.X = clipRect.X + (width / 2) - fillW;
                            clipRect.Width = fillW;
                        }

                        break;
                    }

                case 3: // right
                    {
                        hz = RangeCheck(hz, 0, 100);
                        fillW = width * (hz / 100.0);
                        clipRect.X = clipRect.X + width - fillW;
                        clipRect.Width = fillW;
                        break;
                    }

                case 0: // left
                default:
                    {
                        hz = RangeCheck(hz, 0, 100);
                        clipRect.Width = width * (hz / 100.0);
                        break;
                    }
            }

            // Start points outside 0..3 fall back to the top case.
            switch (this.verticalStartPoint)
            {
                case 1: // center
                    {
                        vt = RangeCheck(vt, 0, 100);
                        fillH = height * (vt / 100.0);
                        clipRect.Y = clipRect.Y + ((height - fillH) / 2);
                        clipRect.Height = fillH;
                        break;
                    }

                case 2: // center_UD
                    {
                        // Opposite to the horizontal mode 2: a positive level grows upward from
                        // the middle, toward smaller Y, and a negative one grows downward.
                        vt = RangeCheck(vt, -100, 100);

                        if (vt > 0)
                        {
                            fillH = (height / 2) * (vt / 100.0);
                            clipRect.Y = clipRect.Y + (height / 2) - fillH;
                            clipRect.Height = fillH;
                        }
                        else
                        {
                            vt = vt * -1;
                            clipRect.Y = clipRect.Y + (height / 2);
                            clipRect.Height = (height / 2) * (vt / 100.0);
                        }

                        break;
                    }

                case 3: // bottom
                    {
                        vt = RangeCheck(vt, 0, 100);
                        fillH = height * (vt / 100.0);
                        clipRect.Y = clipRect.Y + height - fillH;
                        clipRect.Height = fillH;
                        break;
                    }

                case 0: // top
                default:
                    {
                        vt = RangeCheck(vt, 0, 100);
                        clipRect.Height = height * (vt / 100.0);
                        break;
                    }
            }

            // Each value is rounded up on its own. X 10.2 and width 5.1 become 11 and 6, so the
            // right edge moves from 15.3 to 17.
            return new Rect(Math.Ceiling(clipRect.X), Math.Ceiling(clipRect.Y), Math.Ceiling(clipRect.Width), Math.Ceiling(clipRect.Height));
        }

        /// <summary>
        /// returns the positions.
        /// </summary>
        /// <returns>postion points</returns>
        public Tuple<double, double, double, double> FillPositonMinMax()
        {
            // The order is minX, maxX, minY, maxY, matching the arguments of SetFillPositonMinMax.
            // ClipRect does not read these positions.
            return new Tuple<double, double, double, double>(this.minPosition.X, this.maxPosition.X, this.minPosition.Y, this.maxPosition.Y);
        }

        /// <summary>
        /// sets the fill level.
        /// </summary>
        /// <param name="hzFill">Fill.</param>
        /// <param name="hzStartPoint">hz start Pont.</param>
        /// <param name="vtFill">vt.</param>
        /// <param name="vtStartPoint">vt start pont.</param>
        public void SetFillLevel(int hzFill, int hzStartPoint, int vtFill, int vtStartPoint)
        {
            this.horizontalFill = hzFill;
            this.horizontalStartPoint = hzStartPoint;
            this.verticalFill = vtFill;
            this.verticalStartPoint = vtStartPoint;
        }

        /// <summary>
        /// sets the fill positions.
        /// </summary>
        /// <param name="minX">minimum X point.</param>
        /// <param name="maxX">maximum X point.</param>
        /// <param name="minY">minimum Y point.</param>
        /// <param name="maxY">maximum Y point.</param>
        public void SetFillPositonMinMax(double minX, double maxX, double minY, double maxY)
        {
            this.minPosition = new Point(minX, minY);
            this.maxPosition = new Point(maxX, maxY);
        }

        /// <summary>
        /// value range check.
        /// </summary>
        /// <param name="x">Target value.</param>
        /// <param name="min">Minimum value.</param>
        /// <param name="max">Maximum value.</param>
        /// <returns>
        /// Range penalty value.
        /// </returns>
        private static int RangeCheck(int x, int min, int max)
        {
            // Clamps x to the range min..max; callers pass min no greater than max.
            if (x < min)
            {
                return min;
            }
            else if (x > max)
            {
                return max;
            }

            return x;
        }
    }
}
