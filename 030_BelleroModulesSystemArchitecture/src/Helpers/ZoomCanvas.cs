/*
 * A Canvas that, after each layout pass, sets its own Width and Height to the farthest right and
 * bottom edges of its children.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.SystemArchitecture.Helpers
{
    /// <summary>
    /// ZoomCanvas class to scale dynamically modeled canvas control with respect to other contorl dimensions
    /// </summary>
    public class ZoomCanvas : Canvas
    {
        public ZoomCanvas()
        {
            LayoutUpdated += ZoomCanvas_LayoutUpdated;
        }

        private void ZoomCanvas_LayoutUpdated(object sender, EventArgs e)
        {
            // With no children the size is left as it was.
            if (Children.Count == 0)
            {
                return;
            }

            LayoutUpdated -= ZoomCanvas_LayoutUpdated;

            double right = 0;
            double bottom = 0;

            foreach (UIElement child in Children)
            {
                // An unset Left or Top counts as 0; e.g. a child at Left 10 that is 50 wide and an
                // unpositioned child 80 wide give a width of 80.
                right = Math.Max(right, (double.IsNaN(GetLeft(child)) ? 0 : GetLeft(child)) + child.DesiredSize.Width);
                bottom = Math.Max(bottom, (double.IsNaN(GetTop(child)) ? 0 : GetTop(child)) + child.DesiredSize.Height);
            }

            Width = right;
            Height = bottom;

            LayoutUpdated += ZoomCanvas_LayoutUpdated;
        }
    }
}
