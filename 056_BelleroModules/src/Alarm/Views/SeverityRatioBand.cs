/*
 * Draws a horizontal band with one segment for each distinct value in SeverityList, each as wide
 * as that value's share of the list, laid out left to right from most to least frequent. OnRender
 * rebuilds the displayAreas hit regions on every render. OnMouseMove tests the pointer against
 * those regions to pick a tooltip, and OnMouseLeave closes it. Until a render with a non-null list
 * has run, moving the mouse shows nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Bellero.Modules.Alarm.Views
{
    public class SeverityRatioBand : FrameworkElement
    {
        /// <summary>
        /// Segment rectangles paired with their label text, replaced on each render and read by
        /// OnMouseMove.
        /// </summary>
        private IList<DisplayArea> displayAreas;

        public static readonly DependencyProperty SeverityListProperty = DependencyProperty.Register("SeverityList",
            typeof (IList<int>), typeof (SeverityRatioBand),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsRender));

        public IList<int> SeverityList
        {
            get { return (IList<int>) GetValue(SeverityListProperty); }
            set { SetValue(SeverityListProperty, value); }
        }

        /// <summary>
        /// Counts how often each value occurs, rebuilt on every access. TryGetValue leaves count at
        /// 0 for a new key, so [3,3,5] gives {3:2, 5:1}.
        /// </summary>
        private IDictionary<int, int> severityDictionary
        {
            get
            {
                var countsBySeverity = new Dictionary<int, int>();
                foreach (var item in SeverityList)
                {
                    int count;
                    countsBySeverity.TryGetValue(item, out count);
                    countsBySeverity[item] = ++count;
                }

                return countsBySeverity;
            }
        }

        private int TotalElements => SeverityList.Count;

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            var tooltip = ToolTip as ToolTip;
            if (tooltip == null)
                return;

            tooltip.IsOpen = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (displayAreas == null)
                return;

            var newToolTip = new ToolTip {HorizontalOffset = -20};
            var existToolTip = ToolTip as ToolTip;
            // No break, so the last region containing the point wins. If none contains it, the new
            // tooltip keeps null content.
            foreach (var displayArea in displayAreas)
            {
                if (displayArea.Rect.Contains(e.GetPosition(this)))
                {
                    newToolTip.Content = displayArea.Message;
                }
            }

            if (existToolTip != null)
            {
                // Content is typed as object, so this compares references. A match keeps the open
                // tooltip instead of reopening it.
                if (existToolTip.Content == newToolTip.Content)
                {
                    return;
                }

                existToolTip.IsOpen = false;
                ToolTip = newToolTip;
                newToolTip.IsOpen = true;
                return;
            }

            ToolTip = newToolTip;
            newToolTip.IsOpen = true;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (SeverityList == null)
                return;

            // An empty list adds no segments, so no division by the zero count is reached.
            displayAreas = new List<DisplayArea>();
            var start = 0.0;
            foreach (var keyValuePair in severityDictionary.OrderByDescending(x => x.Value))
            {
                // Alpha 0x1E keeps the fill faint, and the blue channel grows with the segment's
                // count.
                var backgroundBrush = new SolidColorBrush(Color.FromArgb(0x1E, 0x00, 0x00, InsideColor(keyValuePair)));
                var pen = new Pen(Brushes.Blue, 1.0);
                var rect = new Rect(start, 0.0, PresentTopRight(keyValuePair), ActualHeight);
                var labelText = new FormattedText(TextContent(keyValuePair),
                    CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("Verdana"),
                    10, Brushes.Black);
                displayAreas.Add(new DisplayArea(rect, labelText.Text));
                drawingContext.DrawRectangle(backgroundBrush, pen, rect);
                
                // The label is drawn only when the segment is wider than its text.
                if (IsWithinFrame(keyValuePair, labelText.Width))
                {
                    drawingContext.DrawText(labelText,
                        new Point(start + PresentFrameCenter(PresentTopRight(keyValuePair), labelText.Width),
                            PresentFrameCenter(ActualHeight, labelText.Height)));
                }

                // Advances by this segment's width so the next one starts at its right edge.
                start += PresentTopRight(keyValuePair);
            }
        }

        private byte InsideColor(KeyValuePair<int, int> keyValuePair)
        {
            // The divisor is integer: with 4 items 255/4 is 63, so a count of 2 gives 126. Count
            // times floor(255/n) never exceeds 255.
            return (byte) (keyValuePair.Value*(0xFF/SeverityList.Count));
        }

        private bool IsWithinFrame(KeyValuePair<int, int> keyValuePair, double textWidth)
        {
            return (double) keyValuePair.Value/TotalElements*ActualWidth > textWidth;
        }

        private double PresentFrameCenter(double frameLength, double textSize)
        {
            // Offset that centres text in a span, e.g. frame 100 and text 30 give 35.
            return frameLength/2.0 - textSize/2.0;
        }

        private double PresentTopRight(KeyValuePair<int, int> keyValuePair)
        {
            // Segment width, not a coordinate: 2 of 3 items in a 300-wide band give 200.
            return (double) keyValuePair.Value/TotalElements*ActualWidth;
        }

        private string TextContent(KeyValuePair<int, int> keyValuePair)
        {
            // The percentage uses integer division and is truncated, e.g. key 3 with 2 of 3 items
            // gives "3/66%".
            return keyValuePair.Key + "/" + keyValuePair.Value*100/SeverityList.Count + "%";
        }

        class DisplayArea
        {
            public DisplayArea(Rect rect, string message)
            {
                Rect = rect;
                Message = message;
            }

            public string Message;

            public Rect Rect;
        }
    }
}
