/*
 * Carries the X and Y values of a move event.
 */
using System;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Models
{
    public class MovingEventArgs : EventArgs
    {
        public MovingEventArgs(double pointX, double pointY)
        {
            PointX = pointX;
            PointY = pointY;
        }

        public double PointX { get; private set; }

        public double PointY { get; private set; }
    }
}
