using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BelleRo.ScreenDesigner.Core.Contracts;

namespace BelleRo.ScreenDesigner.Core.Editor
{
    /// <summary>
    /// The zoom factor of a screen canvas and the scrolling that brings elements into view.
    /// </summary>
    public class ZoomPanController
    {
        private readonly ScreenCanvas _canvas;

        public ZoomPanController(ScreenCanvas canvas)
        {
            _canvas = canvas;
        }

        /// <summary>1 is 100 %.</summary>
        public double Zoom { get; set; } = 1.0;

        public void ScrollIntoView(IElement element)
        {
            ScrollIntoView(new[] { element }, false);
        }

        /// <summary>
        /// Scrolls so that the area the elements cover is seen; with <paramref name="center"/> the
        /// area is brought to the middle of the view.
        /// </summary>
        public void ScrollIntoView(IEnumerable<IElement> elements, bool center)
        {
            var area = ScreenCanvas.GetBounds(elements.Where(e => e != null));
            if (area.IsEmpty)
            {
                return;
            }
            if (center)
            {
                var size = _canvas.RenderSize;
                area.Inflate(System.Math.Max(0, (size.Width / Zoom - area.Width) / 2), System.Math.Max(0, (size.Height / Zoom - area.Height) / 2));
            }
            area.Scale(Zoom, Zoom);
            _canvas.BringIntoView(area);
        }

        /// <summary>Zooms by the keys pressed with Ctrl: 0 back to 100 %, plus and minus by 10 % (down to 10 %).</summary>
        public void HandleKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.D0:
                case System.Windows.Input.Key.NumPad0:
                    Zoom = 1d;
                    break;
                case System.Windows.Input.Key.Add:
                case System.Windows.Input.Key.OemPlus:
                    Zoom += 0.1;
                    break;
                case System.Windows.Input.Key.Subtract:
                case System.Windows.Input.Key.OemMinus:
                    Zoom = System.Math.Max(0.1, Zoom - 0.1);
                    break;
                default:
                    return;
            }

            _canvas.LayoutTransform = new System.Windows.Media.ScaleTransform(Zoom, Zoom);
        }
    }
}
