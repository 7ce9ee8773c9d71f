using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>Small helpers of the editor's commands.</summary>
    public static class EditorHelperExtensions
    {
        /// <summary>Runs <paramref name="action"/> on every item at once (the sequence is read to its end).</summary>
        public static void DoForAll<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>The nearest whole number (halves away from zero).</summary>
        public static int RoundToInt(this double value) => (int)Math.Round(value, MidpointRounding.AwayFromZero);

        /// <summary>The same angle within one turn, 0 to 359: 450 gives 90, -90 gives 270.</summary>
        public static int To360Angle(this int angle) => ((angle % 360) + 360) % 360;

        /// <summary>The visual and logical parents of <paramref name="child"/>, nearest first.</summary>
        public static IEnumerable<DependencyObject> EnumerateAncestors(this DependencyObject child)
        {
            var current = child == null ? null : GetParent(child);
            while (current != null)
            {
                yield return current;
                current = GetParent(current);
            }
        }

        private static DependencyObject GetParent(DependencyObject current) =>
            current is Visual ? VisualTreeHelper.GetParent(current) ?? LogicalTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);

        /// <summary>The centre of the rectangle.</summary>
        public static Point Center(this Rect rect) => new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

        /// <summary>The point turned clockwise by <paramref name="angle"/> degrees around the centre of <paramref name="rect"/>.</summary>
        public static Point RotatePointRelativeToTheCenterOfRect(this Point point, Rect rect, int angle) =>
            new RotateTransform(angle, rect.X + rect.Width / 2, rect.Y + rect.Height / 2).Transform(point);
    }
}
