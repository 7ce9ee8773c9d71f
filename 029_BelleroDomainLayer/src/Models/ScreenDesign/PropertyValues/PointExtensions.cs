using System;
using System.Windows;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    /// <summary>
    /// Angles between points of a pipe, for turning its branches.
    /// </summary>
    public static class PointExtensions
    {
        /// <summary>
        /// The angle in degrees (clockwise on screen, as RotateTransform takes it) that point
        /// sweeps around center to reach newPoint.
        /// </summary>
        public static double CalculateAngle(Point point, Point center, Point newPoint)
        {
            var from = Math.Atan2(point.Y - center.Y, point.X - center.X);
            var to = Math.Atan2(newPoint.Y - center.Y, newPoint.X - center.X);
            return (to - from) * 180.0 / Math.PI;
        }
    }
}
