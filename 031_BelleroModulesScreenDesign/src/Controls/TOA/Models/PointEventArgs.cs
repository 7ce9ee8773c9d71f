/*
 * Carries the X and Y values of an event that reports a point.
 */
using System;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Models
{
    public class PointEventArgs : EventArgs
    {
        public PointEventArgs(double pointX, double pointY)
        {
            PointX = pointX;
            PointY = pointY;
        }

        public double PointX { get; private set; }

        public double PointY { get; private set; }
    }
}
