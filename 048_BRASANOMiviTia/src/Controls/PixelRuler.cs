/*
 * Draws a horizontal or vertical pixel ruler with a white framed background, an optional selection
 * band, minor and labeled major ticks, and a red line at the mouse position. The property-changed
 * callbacks end in UpdateControl, which only invalidates the visual, so all drawing happens in
 * OnRender from the current property values. Ruler values map to pixels as (OriginPoint + value) *
 * Zoom. Tick spacing comes from MinorScale and MajorScale or, with AutoScale on, from a zoom band
 * table. Assigning BindingBRASANO rebinds MousePosition, OriginPoint, SelectArea and Zoom two-way
 * to that object, choosing X or Y paths from Direction at that moment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace BRASANO.MiviTia.Controls
{
    public class PixelRuler : UserControl, IDisposable
    {
        public static readonly DependencyProperty AutoScaleProperty = DependencyProperty.Register(
            nameof(AutoScale), typeof(bool), typeof(PixelRuler),
            new FrameworkPropertyMetadata(true, OnAutoScaleChanged));

        /// <summary>
        /// Source object for the ruler's bindings. Its default is the boxed double 0.0, not null,
        /// and UpdateBinding runs only when this value changes, so the default value sets up no
        /// bindings.
        /// </summary>
        public static readonly DependencyProperty BindingBRASANOProperty = DependencyProperty.Register(nameof(BindingBRASANO),
            typeof(object), typeof(PixelRuler), new FrameworkPropertyMetadata(0.0,
                OnBindingBRASANOChanged));

        /// <summary>
        /// UpdateBinding reads Direction only when BindingBRASANO changes, so set Direction before
        /// BindingBRASANO. A later change redraws along the new axis but keeps the X or Y bindings
        /// already made.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register(
            nameof(Direction),
            typeof(DirectionType), typeof(PixelRuler),
            new FrameworkPropertyMetadata(DirectionType.Horizontal, OnDirectionChanged));

        /// <summary>
        /// Fixed major tick step in ruler units, used only while AutoScale is false. DrawScale
        /// divides by it, so it must be positive; zero throws DivideByZeroException.
        /// </summary>
        public static readonly DependencyProperty MajorScaleProperty = DependencyProperty.Register(
            nameof(MajorScale), typeof(int), typeof(PixelRuler),
            new FrameworkPropertyMetadata(100, OnMajorScaleChanged));

        /// <summary>
        /// Fixed minor tick step, under the same rules as MajorScale: used only without AutoScale,
        /// and it must be positive.
        /// </summary>
        public static readonly DependencyProperty MinorScaleProperty = DependencyProperty.Register(
            nameof(MinorScale), typeof(int), typeof(PixelRuler),
            new FrameworkPropertyMetadata(10, OnMinorScaleChanged));

        /// <summary>
        /// Ruler value of the red cursor line, converted to pixels by ScaleToPosition in the same
        /// way as a tick value.
        /// </summary>
        public static readonly DependencyProperty MousePositionProperty = DependencyProperty.Register(
            nameof(MousePosition), typeof(double), typeof(PixelRuler),
            new FrameworkPropertyMetadata(0.0, OnMousePositionChanged));

        /// <summary>
        /// Offset added to every ruler value before zooming. With OriginPoint -50, ruler value 50
        /// maps to 0 * Zoom and lands at the start edge, 0.5 after the half-pixel offset.
        /// </summary>
        public static readonly DependencyProperty OriginPointProperty = DependencyProperty.Register(
            nameof(OriginPoint), typeof(int), typeof(PixelRuler),
            new FrameworkPropertyMetadata(0, OnOriginPointChanged));

        public static readonly DependencyProperty ScaleColorProperty = DependencyProperty.Register(
            nameof(ScaleColor), typeof(Color), typeof(PixelRuler),
            new FrameworkPropertyMetadata(Color.FromArgb(0xFF, 0x9F, 0xAE, 0xC2), OnScaleColorChanged));

        /// <summary>
        /// Rect.Empty draws no band. A horizontal ruler uses only Left and Right, and a vertical
        /// one uses only Top and Bottom.
        /// </summary>
        public static readonly DependencyProperty SelectAreaProperty = DependencyProperty.Register(nameof(SelectArea),
            typeof(Rect), typeof(PixelRuler), new FrameworkPropertyMetadata(Rect.Empty,
                OnSelectAreaChanged));

        public static readonly DependencyProperty SelectColorProperty = DependencyProperty.Register(
            nameof(SelectColor),
            typeof(Color), typeof(PixelRuler),
            new FrameworkPropertyMetadata(Color.FromArgb(0x80, 0x00, 0xFF, 0xFF), OnSelectColorChanged));

        /// <summary>
        /// Pixels per ruler unit. Zero is kept out in three places: the setter skips it, CoerceZoom
        /// rejects it, and OnZoomChanged returns early. Negative values are not filtered.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(nameof(Zoom),
            typeof(double), typeof(PixelRuler), new FrameworkPropertyMetadata(1.0, OnZoomChanged, CoerceZoom));

        /// <summary>
        /// Steps for the (0.5, 2] band of GetAutoZoomScale. The MajorScale and MinorScale defaults
        /// of 100 and 10 are written out separately and do not read these.
        /// </summary>
        private const int DefaultMajorScaleStep = 100;

        private const int DefaultMinorScaleStep = 10;

        /// <summary>
        /// Redraws on Loaded, once the control is in the tree and ActualWidth and ActualHeight are
        /// known.
        /// </summary>
        public PixelRuler()
        {
            Loaded += UserControl_Loaded;
        }

        public enum DirectionType
        {
            Horizontal,

            Vertical
        }

        public bool AutoScale
        {
            get => (bool)GetValue(AutoScaleProperty);

            set => SetValue(AutoScaleProperty, value);
        }

        public object BindingBRASANO
        {
            get => GetValue(BindingBRASANOProperty);

            set => SetValue(BindingBRASANOProperty, value);
        }

        public DirectionType Direction
        {
            get => (DirectionType)GetValue(DirectionProperty);

            set => SetValue(DirectionProperty, value);
        }

        public int MajorScale
        {
            get => (int)GetValue(MajorScaleProperty);

            set => SetValue(MajorScaleProperty, value);
        }

        public int MinorScale
        {
            get => (int)GetValue(MinorScaleProperty);

            set => SetValue(MinorScaleProperty, value);
        }

        public double MousePosition
        {
            get => (double)GetValue(MousePositionProperty);

            set => SetValue(MousePositionProperty, value);
        }

        public int OriginPoint
        {
            get => (int)GetValue(OriginPointProperty);

            set => SetValue(OriginPointProperty, value);
        }

        public Color ScaleColor
        {
            get => (Color)GetValue(ScaleColorProperty);

            set => SetValue(ScaleColorProperty, value);
        }

        public Rect SelectArea
        {
            get => (Rect)GetValue(SelectAreaProperty);

            set => SetValue(SelectAreaProperty, value);
        }

        public Color SelectColor
        {
            get => (Color)GetValue(SelectColorProperty);

            set => SetValue(SelectColorProperty, value);
        }

        public double Zoom
        {
            get => (double)GetValue(ZoomProperty);

            // Drops a zero written through this wrapper before it reaches the property system.
            // Bindings and direct SetValue calls bypass the wrapper, so CoerceZoom handles zero
            // from those.
            set
            {
                if (!value.Equals(0.0))
                {
                    SetValue(ZoomProperty, value);
                }
            }
        }

        /// <summary>
        /// The change callbacks share this shape: ignore senders that are not a PixelRuler, write
        /// the new value back and redraw. Only Zoom adds a guard, and only BindingBRASANO also
        /// rebinds.
        /// </summary>
        private static void OnScaleColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                ruler.ScaleColor = (Color)e.NewValue;
                ruler.UpdateControl();
            }
        }

        private static void OnSelectColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                ruler.SelectColor = (Color)e.NewValue;
                ruler.UpdateControl();
            }
        }

        private static void OnAutoScaleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                ruler.AutoScale = (bool)e.NewValue;
                ruler.UpdateControl();
            }
        }

        private static void OnMajorScaleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                ruler.MajorScale = (int)e.NewValue;
                ruler.UpdateControl();
            }
        }

        private static void OnMinorScaleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                ruler.MinorScale = (int)e.NewValue;
                ruler.UpdateControl();
            }
        }

        private static void OnDirectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                ruler.Direction = (DirectionType)e.NewValue;
                ruler.UpdateControl();
            }
        }

        /// <summary>
        /// Repeats the zero check made by the setter and CoerceZoom, so no redraw runs with a zero
        /// Zoom, which PositionToScale divides by.
        /// </summary>
        private static void OnZoomChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                var value = (double)e.NewValue;

                if (value.Equals(0.0))
                {
                    return;
                }

                ruler.Zoom = value;
                ruler.UpdateControl();
            }
        }

        private static object CoerceZoom(DependencyObject obj, object baseValue)
        {
            // Returning UnsetValue rejects the change, so the previous zoom is kept.
            return ((double)baseValue).Equals(0.0) ? DependencyProperty.UnsetValue : baseValue;
        }

        private static void OnMousePositionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                ruler.MousePosition = (double)e.NewValue;
                ruler.UpdateControl();
            }
        }

        /// <summary>
        /// Redraws first, then replaces the bindings so they point at the new source object.
        /// </summary>
        private static void OnBindingBRASANOChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                ruler.BindingBRASANO = e.NewValue;
                ruler.UpdateControl();
                ruler.UpdateBinding();
            }
        }

        private static void OnSelectAreaChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                ruler.SelectArea = (Rect)e.NewValue;
                ruler.UpdateControl();
            }
        }

        private static void OnOriginPointChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is PixelRuler ruler)
            {
                ruler.OriginPoint = (int)e.NewValue;
                ruler.UpdateControl();
            }
        }

        /// <summary>
        /// Clearing before each SetBinding matters when the new source is null: the old
        /// MousePosition, OriginPoint and SelectArea bindings are removed and no new ones are set.
        /// The source is expected to expose MousePosition with X and Y, ScreenX or ScreenY, and
        /// Context with SelectArea and SelectedScaleValue.
        /// </summary>
        private void UpdateBinding()
        {
            if (Direction == DirectionType.Horizontal)
            {
                BindingOperations.ClearBinding(this, MousePositionProperty);
                if (BindingBRASANO != null)
                {
                    SetBinding(MousePositionProperty, new Binding
                    {
                        Source = BindingBRASANO,
                        Path = new PropertyPath("MousePosition.X"),
                        Mode = BindingMode.TwoWay
                    });
                }

                BindingOperations.ClearBinding(this, OriginPointProperty);
                if (BindingBRASANO != null)
                {
                    SetBinding(OriginPointProperty, new Binding
                    {
                        Source = BindingBRASANO,
                        Path = new PropertyPath("ScreenX"),
                        Mode = BindingMode.TwoWay
                    });
                }
            }
            else
            {
                BindingOperations.ClearBinding(this, MousePositionProperty);
                if (BindingBRASANO != null)
                {
                    SetBinding(MousePositionProperty, new Binding
                    {
                        Source = BindingBRASANO,
                        Path = new PropertyPath("MousePosition.Y"),
                        Mode = BindingMode.TwoWay
                    });
                }

                BindingOperations.ClearBinding(this, OriginPointProperty);
                if (BindingBRASANO != null)
                {
                    SetBinding(OriginPointProperty, new Binding
                    {
                        Source = BindingBRASANO,
                        Path = new PropertyPath("ScreenY"),
                        Mode = BindingMode.TwoWay
                    });
                }
            }

            BindingOperations.ClearBinding(this, SelectAreaProperty);
            if (BindingBRASANO != null)
            {
                SetBinding(SelectAreaProperty, new Binding
                {
                    Source = BindingBRASANO,
                    Path = new PropertyPath("Context.SelectArea"),
                    Mode = BindingMode.TwoWay
                });

                // Binds Zoom two-way to the source's scale value. A zero coming from the source is
                // refused by CoerceZoom and leaves the ruler's zoom as it was.
                SetBinding(ZoomProperty, new Binding
                {
                    Source = BindingBRASANO,
                    Path = new PropertyPath("Context.SelectedScaleValue"),
                    Mode = BindingMode.TwoWay
                });
            }
        }

        /// <summary>
        /// Only marks the visual for a new render pass. OnRender reads the properties at that later
        /// point, not when this is called.
        /// </summary>
        private void UpdateControl()
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // 先清背景
            var clientRect = new Rect(0, 0, ActualWidth, ActualHeight);
            // Snapping moves the frame corners onto half-pixel coordinates, 0.5 and 0.5 at the top
            // left, so the 1-pixel border covers whole device pixels instead of blurring across
            // two.
            var snapRect = SnapRect(clientRect);
            var scalePen = new Pen(new SolidColorBrush(ScaleColor), 1);

            drawingContext.DrawRectangle(Brushes.White, scalePen, snapRect);

            // The clip is pushed after the background, so the frame is not clipped. The band,
            // ticks, labels and cursor are cut to ActualWidth and ActualHeight. The Pop at the end
            // must stay paired with this push.
            drawingContext.PushClip(new RectangleGeometry(clientRect));

            // 先畫標記
            DrawSelectMark(drawingContext);

            // 再畫針
            var minorScale = AutoScale ? GetAutoZoomScale(false, Zoom) : MinorScale;
            // With AutoScale, both steps come from the same zoom band; Zoom 1.5 gives minor 10 and
            // major 100. Without it, the fixed MinorScale and MajorScale values apply.
            var majorScale = AutoScale ? GetAutoZoomScale(true, Zoom) : MajorScale;

            // Minor ticks are drawn first, so major ticks and labels at shared positions draw over
            // them. The cursor line is drawn last and sits on top.
            DrawScale(drawingContext, minorScale, false);
            DrawScale(drawingContext, majorScale, true);
            DrawScaleCursor(drawingContext);

            drawingContext.Pop();
        }

        /// <summary>
        /// Fills the full thickness of the ruler between the two selection edges after converting
        /// them to pixels. A Rect built from two points orders them itself, so reversed edges still
        /// give a valid rect.
        /// </summary>
        private void DrawSelectMark(DrawingContext drawingContext)
        {
            if (SelectArea.IsEmpty)
            {
                return;
            }

            var selectBrush = new SolidColorBrush(SelectColor);
            if (Direction == DirectionType.Horizontal)
            {
                var x1 = ScaleToPosition(SelectArea.Left);
                var x2 = ScaleToPosition(SelectArea.Right);

                var rect = new Rect(new Point(x1, 0), new Point(x2, ActualHeight));
                rect = SnapRect(rect);

                drawingContext.DrawRectangle(selectBrush, null, rect);
            }
            else
            {
                var y1 = ScaleToPosition(SelectArea.Top);
                var y2 = ScaleToPosition(SelectArea.Bottom);

                var rect = new Rect(new Point(0, y1), new Point(ActualWidth, y2));
                rect = SnapRect(rect);

                drawingContext.DrawRectangle(selectBrush, null, rect);
            }
        }

        /// <summary>
        /// Draws a red 1-pixel line across the ruler's thickness at MousePosition. A position
        /// outside the visible span falls outside the clip and does not show.
        /// </summary>
        private void DrawScaleCursor(DrawingContext drawingContext)
        {
            double pos;
            Point start;
            Point end;

            if (Direction == DirectionType.Horizontal)
            {
                pos = ScaleToPosition(MousePosition);
                start = SnapPoint(new Point(pos, 0));
                end = SnapPoint(new Point(pos, ActualHeight));

                drawingContext.DrawLine(new Pen(Brushes.Red, 1), start, end);
            }
            else
            {
                pos = ScaleToPosition(MousePosition);
                start = SnapPoint(new Point(0, pos));
                end = SnapPoint(new Point(ActualWidth, pos));

                drawingContext.DrawLine(new Pen(Brushes.Red, 1), start, end);
            }
        }

        /// <summary>
        /// Draws a tick label in 10.5-size black Arial, either upright or turned to run along a
        /// vertical ruler.
        /// </summary>
        private void DrawScaleText(DrawingContext drawingContext, Point point, string text, bool rotate)
        {
            var typeface = new Typeface("Arial");
            var formattedText = new FormattedText(text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                typeface,
                10.5,
                Brushes.Black, 0);

            if (!rotate)
            {
                // An upright label sits 2 pixels to the right of and below the top end of the
                // tick.
                drawingContext.DrawText(formattedText, new Point(point.X + 2, point.Y + 2));
            }
            else
            {
                // 文字轉 90 度
                var rotateTransform = new RotateTransform();
                // Rotating by -90 degrees about the tick point makes the text read from bottom to
                // top.
                rotateTransform.Angle = -90;
                rotateTransform.CenterX = point.X;
                rotateTransform.CenterY = point.Y;
                drawingContext.PushTransform(rotateTransform);

                var moveTransform = new TranslateTransform();
                // This transform is pushed second, so it applies in the rotated frame. Here
                // -(Width + 2) along the text moves it down the screen, and 2 across moves it
                // right. The label ends up 2 pixels right of the tick, covering 2 to Width + 2
                // pixels below the tick point.
                moveTransform.X = -(formattedText.Width + 2);
                moveTransform.Y = 2;
                drawingContext.PushTransform(moveTransform);

                drawingContext.DrawText(formattedText, point);

                // The pops undo the translate and then the rotation, so later ticks draw in the
                // untransformed context.
                drawingContext.Pop();
                drawingContext.Pop();
            }
        }

        /// <summary>
        /// Example with OriginPoint -50, value 100 and Zoom 1.5: (-50 + 100) * 1.5 = 75, ceiling
        /// 75, plus 0.5 gives 75.5. The half pixel centers 1-pixel lines on a device pixel.
        /// </summary>
        private double ScaleToPosition(double scaleNum)
        {
            return Math.Ceiling((OriginPoint + scaleNum) * Zoom) + 0.5;
        }

        /// <summary>
        /// Inverse of ScaleToPosition, without the rounding or the half pixel. DrawScale uses it to
        /// find the ruler values at the visible edges. Pixel 300 at Zoom 1.5 and OriginPoint -50
        /// gives 300 / 1.5 + 50 = 250.
        /// </summary>
        private double PositionToScale(double point)
        {
            return (point / Zoom) - OriginPoint;
        }

        private void DrawScale(DrawingContext drawingContext, int size, bool major)
        {
            var scalePen = new Pen(new SolidColorBrush(ScaleColor), 1);

            // The int cast truncates toward zero, so a negative edge such as -37.6 becomes -37,
            // above the true value. The extra step subtracted below covers that gap.
            var scaleNumStart = (int)PositionToScale(0);
            var scaleNumEnd = (int)PositionToScale(Direction == DirectionType.Horizontal ? ActualWidth : ActualHeight);

            // Integer division rounds each end to a multiple of size, toward zero, and widens the
            // range by one step each way. A tick just past an edge still draws into view, and the
            // clip trims the rest. Start -37, end 253 and size 10 give a loop from -40 to 260.
            var forStart = (scaleNumStart / size * size) - size;
            var forEnd = (scaleNumEnd / size * size) + size;

            for (var i = forStart; i <= forEnd; i += size)
            {
                var pos = ScaleToPosition(i);
                Point start;
                Point end;

                if (Direction == DirectionType.Horizontal)
                {
                    // Minor ticks run from three quarters of the thickness to the far edge, while
                    // major ticks span the whole thickness.
                    start = SnapPoint(new Point(pos, major ? 0 : ActualHeight * 3 / 4D));
                    end = SnapPoint(new Point(pos, ActualHeight));
                }
                else
                {
                    start = SnapPoint(new Point(major ? 0 : ActualWidth * 3 / 4D, pos));
                    end = SnapPoint(new Point(ActualWidth, pos));
                }

                drawingContext.DrawLine(scalePen, start, end);

                if (major) // 畫座標文字
                {
                    // The label text is the ruler value in invariant culture, anchored at the
                    // snapped start of the major tick, and rotated only on a vertical ruler.
                    DrawScaleText(drawingContext, start, i.ToString(CultureInfo.InvariantCulture),
                        Direction == DirectionType.Vertical);
                }
            }
        }

        /// <summary>
        /// Each band has an exclusive lower bound and an inclusive upper bound: (0, 0.25] gives 500
        /// and 50, (0.25, 0.5] gives 250 and 25, (0.5, 2] gives 100 and 10, and above 2 gives 50
        /// and 5. Zoom 0.5 therefore picks 250 and 25. A zoom of zero, a negative zoom or NaN
        /// matches no band and falls back to 1.
        /// </summary>
        private int GetAutoZoomScale(bool major, double zoom)
        {
            var mapList = new List<Dictionary<string, object>>();
            mapList.Add(new Dictionary<string, object>
            {
                {
                    "Range",
                    new Tuple<double, double>(0, 0.25)
                },
                {"Major", 500},
                {"Minor", 50}
            });
            mapList.Add(new Dictionary<string, object>
            {
                {
                    "Range",
                    new Tuple<double, double>(0.25, 0.5)
                },
                {"Major", 250},
                {"Minor", 25}
            });
            mapList.Add(new Dictionary<string, object>
            {
                {
                    "Range",
                    new Tuple<double, double>(0.5, 2)
                },
                {"Major", DefaultMajorScaleStep},
                {"Minor", DefaultMinorScaleStep}
            });
            mapList.Add(new Dictionary<string, object>
            {
                {
                    "Range",
                    new Tuple<double, double>(2, double.MaxValue)
                },
                {"Major", 50},
                {"Minor", 5}
            });

            var ret = 1;
            foreach (var setting in mapList)
            {
                var range = (Tuple<double, double>)setting["Range"];
                if (range.Item1 < zoom && zoom <= range.Item2)
                {
                    if (major)
                    {
                        ret = (int)setting["Major"];
                        break;
                    }

                    ret = (int)setting["Minor"];
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Because both corners are rounded up the same way, the snapped width and height are
        /// always whole numbers, ceil(right) minus ceil(left).
        /// </summary>
        private Rect SnapRect(Rect rect)
        {
            var lt = SnapPoint(rect.TopLeft);
            var rb = SnapPoint(rect.BottomRight);
            return new Rect(lt, rb);
        }

        /// <summary>
        /// Rounds up and adds half a pixel. On a value that already ends in .5, as from
        /// ScaleToPosition, this moves one more pixel, so 75.5 becomes 76.5. Ticks, band and cursor
        /// all get the same shift.
        /// </summary>
        private Point SnapPoint(Point point)
        {
            return new Point
            {
                X = Math.Ceiling(point.X) + 0.5,
                Y = Math.Ceiling(point.Y) + 0.5
            };
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateControl();
        }

        #region IDispose

        /// <summary>
        /// Forwards to the virtual overload, which subclasses can extend; the overload here does
        /// not read its flag.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only unhooks the Loaded handler. The bindings to BindingBRASANO are left in place.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Loaded -= UserControl_Loaded;
        }

        #endregion
    }
}
