/*
 * Lets the user drag a rectangle out from an element on a ScreenCanvas toward the pointer to size
 * a grid of copies of that element, drawing one dashed outline per copy. ShowAdorner starts a
 * session: it captures the mouse, marks this instance as the static active adorner and records the
 * pointer. Each render runs CalculateRect, which builds the rectangle and writes the spacing
 * between copies into the shared position info. GridLineBrushCreator then reads that spacing to
 * tile the outlines. EndDrag ends the session, either when the placement is confirmed or when it
 * is cancelled by a key press, a wrong button state or lost capture, and reports which through
 * PlacementCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using BelleRo.ScreenDesigner.Core.Editor;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Provides an <see cref="Adorner"/> that allows the user to drag out a 'rubber band'. This is
    /// typically used to select multiple items.
    /// </summary>
    public class RubberBandAdorner : Adorner
    {
        /// <summary>
        /// Shared dash pattern for the per-copy outlines; only the inner pen uses it, the outer
        /// border is solid.
        /// </summary>
        private static readonly DashStyle DashStyle = new DashStyle(new double[] { 1, 3, 1 }, 3);
        private static readonly Brush DefaultBrush = Brushes.CornflowerBlue;
        /// <summary>
        /// One session at a time across all instances: ShowAdorner sets it and EndDrag clears it
        /// only if it still points to this instance.
        /// </summary>
        private static RubberBandAdorner _activeAdorner;
        /// <summary>
        /// Picks the interaction mode: true means the left button is held while dragging and
        /// releasing it confirms; false means the pointer moves with the button up and a click
        /// confirms.
        /// </summary>
        private bool _checkPressed;
        private HorizontalDirection _horizontalDirection;
        private Bellero.Modules.ScreenDesign.ViewModels.IObjectPositionInfo _objectPositionInfo;
        private VerticalDirection _verticalDirection;
        /// <summary>
        /// Raised last in EndDrag; the argument is true only when ended by the confirming click or
        /// release, false for every cancel path.
        /// </summary>
        public EventHandler<bool> PlacementCompleted;
        /// <summary>
        /// Null outside a session, which makes OnRender and CalculateRect draw nothing.
        /// </summary>
        private Rect? _elementBounds;
        private GridLineBrushCreator _elementBrush;
        private Point? _endPoint;
        private bool _isEnabled;
        private Pen _outerPen;
        private Pen _innerPen;
        /// <summary>
        /// Copies along each axis; 1 when that axis is switched off in the position info.
        /// </summary>
        private int _xDirectionCount;
        private int _yDirectionCount;
        private const int Two = 2;

        static RubberBandAdorner()
        {
            // A class handler sees key presses on every UIElement, so any key cancels the active
            // session. It is registered once for the type and forwards to the active adorner.
            EventManager.RegisterClassHandler(typeof(UIElement), Keyboard.KeyDownEvent, new KeyEventHandler(OnAnyRubberBandAdornerKeyDown));
        }

        private static void OnAnyRubberBandAdornerKeyDown(object sender, KeyEventArgs e)
        {
            _activeAdorner?.OnRubberBandAdornerKeyDown(sender, e);
        }

        /// <summary>Initializes a new instance of the <see cref="RubberBandAdorner"/> class.</summary>
        /// <param name="adornedElement">The element being adorned.</param>
        public RubberBandAdorner(ScreenCanvas adornedElement)
            : base(adornedElement)
        {
            LostMouseCapture += RubberBandAdornerLostMouseCapture;

            // The type-wide key handler forwards to the active adorner. EndDrag ignores calls
            // while inactive, so presses outside a session do nothing.
        }

        public void ShowAdorner(Rect elementBounds,
                                Bellero.Modules.ScreenDesign.ViewModels.IObjectPositionInfo objectPositionInfo,
                                bool pressed = false)
        {
            _objectPositionInfo = objectPositionInfo;
            // A count of 1 pins that axis of the rectangle to the element's own edges in
            // CalculateRect, so the axis cannot be stretched.
            _xDirectionCount = _objectPositionInfo.IsXDirection ? _objectPositionInfo.XDirectionCount : 1;
            _yDirectionCount = _objectPositionInfo.IsYDirection ? _objectPositionInfo.YDirectionCount : 1;

            // A new brush creator per session, bound to this session's position info, so its
            // cached geometry never mixes two infos.
            _elementBrush = new GridLineBrushCreator(_objectPositionInfo);

            SetDirection();

            _checkPressed = pressed;

            _elementBounds = elementBounds;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(AdornedElement);

            // Without an adorner layer nothing is shown, the mouse is not captured, the session is
            // not enabled and no event will be raised.
            if (layer == null)
                return;

            // Removing first keeps the adorner from being added twice when ShowAdorner is called
            // again on a visible instance.
            layer.Remove(this);
            layer.Add(this);

            if (IsMouseCaptured == false)
            {
                CaptureMouse();
            }

            // Enabled only after capture is taken, so a capture change during CaptureMouse reaches
            // EndDrag while it still ignores calls.
            _isEnabled = true;
            _activeAdorner = this;

            // Seeds the end point from the current pointer so the first render already has a
            // rectangle before any mouse move.
            _endPoint = Mouse.GetPosition(AdornedElement);
            InvalidateVisual();
        }

        private void OnRubberBandAdornerKeyDown(object sender, KeyEventArgs e)
        {
            EndDrag(false);
        }

        /// <summary>
        /// Starts from left-to-right and bottom-to-top and flips each axis for the listed
        /// directions; NotDefined, for example, gives left-to-right with top-to-bottom.
        /// </summary>
        private void SetDirection()
        {
            _horizontalDirection = HorizontalDirection.LeftToRight;
            _verticalDirection = VerticalDirection.BottomToTop;

            if (_objectPositionInfo.Direction == Bellero.Modules.ScreenDesign.ViewModels.DuplicateDirection.BottomToLeft ||
                _objectPositionInfo.Direction == Bellero.Modules.ScreenDesign.ViewModels.DuplicateDirection.LeftToTop ||
                _objectPositionInfo.Direction == Bellero.Modules.ScreenDesign.ViewModels.DuplicateDirection.LeftToBottom ||
                _objectPositionInfo.Direction == Bellero.Modules.ScreenDesign.ViewModels.DuplicateDirection.TopToLeft)
            {
                _horizontalDirection = HorizontalDirection.RightToLeft;
            }

            if (_objectPositionInfo.Direction == Bellero.Modules.ScreenDesign.ViewModels.DuplicateDirection.BottomToLeft ||
                _objectPositionInfo.Direction == Bellero.Modules.ScreenDesign.ViewModels.DuplicateDirection.BottomToRight ||
                _objectPositionInfo.Direction == Bellero.Modules.ScreenDesign.ViewModels.DuplicateDirection.NotDefined ||
                _objectPositionInfo.Direction == Bellero.Modules.ScreenDesign.ViewModels.DuplicateDirection.RightToBottom ||
                _objectPositionInfo.Direction == Bellero.Modules.ScreenDesign.ViewModels.DuplicateDirection.LeftToBottom)

            {
                _verticalDirection = VerticalDirection.TopToBottom;
            }
        }

        /// <summary>
        /// Clears _isEnabled before releasing capture because ReleaseMouseCapture raises
        /// LostMouseCapture, which calls back into EndDrag; that re-entry then returns early and
        /// the event is raised once.
        /// </summary>
        public void EndDrag(bool completed)
        {
            // Ensure a second thread doesn't kill things already sprung into action.
            if (_isEnabled == false)
                return;
            _isEnabled = false;
            // Only detaches itself, so ending an older instance cannot cut off a newer session's
            // key handling.
            if (_activeAdorner == this)
                _activeAdorner = null;

            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(AdornedElement);

            if (layer != null)
            {
                layer.Remove(this);
            }

            // Cleared before the event so a render or handler after this point sees no session.
            _elementBounds = null;
            _endPoint = null;

            PlacementCompleted?.Invoke(this, completed);
        }

        /// <summary>Implements any custom hit-testing logic.</summary>
        /// <param name="hitTestParameters">Hit-test parameters.</param>
        /// <returns>A hit-test result for the hit point on this adorner.</returns>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            if (hitTestParameters == null)
                throw new ArgumentNullException("hitTestParameters");

            // Every tested point counts as a hit, so the adorner takes mouse input across its
            // whole area rather than only on drawn pixels.
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }

        /// <summary>Called when the mouse creates a new 'rubber band' rectangle.</summary>
        /// <param name="e">The event data.</param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            // In held-button mode a press is ignored because the release confirms; otherwise the
            // click confirms and is marked handled so the canvas does not act on it.
            if (_checkPressed == false)
            {
                EndDrag(true);
                e.Handled = true;
            }
        }


        /// <summary>Called when the mouse extends the 'rubber band' rectangle.</summary>
        /// <param name="e">The event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            // The session continues only while the button state matches the mode: held for drag
            // mode, up for move mode. Any mismatch, such as releasing outside the adorner in drag
            // mode, cancels.
            if ((_checkPressed) ? e.LeftButton == MouseButtonState.Pressed : e.LeftButton != MouseButtonState.Pressed)
            {
                // Retakes capture if it is missing, so moves outside the adorned element keep
                // arriving.
                if (IsMouseCaptured == false)
                {
                    CaptureMouse();
                }

                _endPoint = e.GetPosition(AdornedElement);
                InvalidateVisual();
            }
            else
            {
                EndDrag(false);
            }

            // Marked handled in both branches so the canvas underneath never sees these moves.
            e.Handled = true;
        }

        /// <summary>Called when the mouse button is released over a root element.</summary>
        /// <param name="e">The event data.</param>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (_checkPressed)
            {
                EndDrag(true);
                e.Handled = true;
            }
        }

        /// <summary>Renders the visual corresponding to this adorner.</summary>
        /// <param name="drawingContext">The drawing context in which to render the adorner's visual.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (drawingContext == null)
                throw new ArgumentNullException("drawingContext");

            base.OnRender(drawingContext);
            if (_elementBounds == null)
                return;

            // Must run before CreateGridBrush because it writes the spacing that the brush's tile
            // size reads.
            Rect? totalBounds = CalculateRect();
            if (totalBounds == null)
                return;

            // The brush is null when the element is under 2 units in both width and height; the
            // rectangle is then drawn as a border only.
            Brush brush = _elementBrush.CreateGridBrush(CreateElementPen(), _elementBounds.Value.Size, totalBounds.Value.Size);
            GuidelineSet guidelines = new GuidelineSet();

            Pen outerPen = CreateOuterPen();

            // We have to apply a 'guideline' offset in order to get the rubber-band nice and crisp.
            double halfOffset = outerPen.Thickness / 2;

            guidelines.GuidelinesX.Add(totalBounds.Value.X + halfOffset);
            guidelines.GuidelinesX.Add(totalBounds.Value.Right + halfOffset);
            guidelines.GuidelinesY.Add(totalBounds.Value.Y + halfOffset);
            guidelines.GuidelinesY.Add(totalBounds.Value.Bottom + halfOffset);

            drawingContext.PushGuidelineSet(guidelines);

            drawingContext.DrawRectangle(brush, outerPen, totalBounds.Value);

            drawingContext.Pop();
        }

        /// <summary>
        /// The anchor corner sits on the element edge opposite the growth direction. The far corner
        /// follows the pointer but never comes closer than count times element size, so the copies
        /// always fit.
        /// </summary>
        private Rect? CalculateRect()
        {
            if (_elementBounds == null || _endPoint == null)
                return null;

            var elementBounds = _elementBounds.Value;
            var endPoint = _endPoint.Value;
            Point tempPoint = default(Point);
            Point totalBounds = default(Point);
            // Counts below 1 count as 1 for choosing the branch and for the spacing divisions.
            var xDirectionCount = Math.Max(1, _xDirectionCount);
            var yDirectionCount = Math.Max(1, _yDirectionCount);
            if (_horizontalDirection == HorizontalDirection.RightToLeft)
            {
                tempPoint.X = elementBounds.Right;

                if (xDirectionCount == 1)
                {
                    totalBounds.X = elementBounds.Left;
                }
                else
                {
                    totalBounds.X = endPoint.X;

                    if (tempPoint.X - totalBounds.X < elementBounds.Width * _xDirectionCount)
                        totalBounds.X = tempPoint.X - elementBounds.Width * _xDirectionCount;
                }
            }
            else
            {
                tempPoint.X = elementBounds.X;

                if (xDirectionCount == 1)
                {
                    totalBounds.X = elementBounds.Right;
                }
                else
                {
                    totalBounds.X = endPoint.X;

                    // Example, left-to-right: element X 100, width 50, 3 copies, pointer at 220.
                    // 220 - 100 = 120 is less than 150, so the far edge becomes 250.
                    if (totalBounds.X - tempPoint.X < elementBounds.Width * _xDirectionCount)
                        totalBounds.X = tempPoint.X + elementBounds.Width * _xDirectionCount;
                }
            }

            if (_verticalDirection == VerticalDirection.BottomToTop)
            {
                tempPoint.Y = elementBounds.Bottom;
                // Set first and overwritten below when the count is 1 or the pointer is too close.
                totalBounds.Y = endPoint.Y;

                if (yDirectionCount == 1)
                {
                    totalBounds.Y = elementBounds.Top;
                }
                else if (tempPoint.Y - totalBounds.Y < elementBounds.Height * _yDirectionCount)
                    totalBounds.Y = tempPoint.Y - elementBounds.Height * _yDirectionCount;
            }
            else
            {
                tempPoint.Y = elementBounds.Y;

                if (yDirectionCount == 1)
                {
                    totalBounds.Y = elementBounds.Bottom;
                }
                else
                {
                    totalBounds.Y = endPoint.Y;

                    if (totalBounds.Y - tempPoint.Y < elementBounds.Height * _yDirectionCount)
                        totalBounds.Y = tempPoint.Y + elementBounds.Height * _yDirectionCount;
                }
            }

            // Rect built from two points is normalised, so either corner order yields a positive
            // size.
            var rect = new Rect(tempPoint, totalBounds);

            // Example: rect width 240, element 50, 3 copies: (240 - 150) / 3 = 30, then 30 + 30 /
            // 2 = 45. This equals the leftover split over the two gaps, so 150 + 2 × 45 = 240.
            var xSpacing = Math.Max(0, (rect.Width - elementBounds.Width * xDirectionCount) / xDirectionCount);
            xSpacing += xSpacing / Math.Max(1, (xDirectionCount - 1));
            // Truncated to whole units and stored in the shared info, where the grid brush and the
            // info's owner read it.
            _objectPositionInfo.XDirectionSpacing = (int)xSpacing;

            var ySpacing = Math.Max(0, (rect.Height - elementBounds.Height * yDirectionCount) / yDirectionCount);
            ySpacing += ySpacing / Math.Max(1, (yDirectionCount - 1));
            _objectPositionInfo.YDirectionSpacing = (int)ySpacing;

            return rect;
        }

        /// <summary>
        /// Built once per adorner and frozen, then reused on every render.
        /// </summary>
        private Pen CreateElementPen()
        {
            if (_innerPen != null)
                return _innerPen;

            _innerPen = new Pen(DefaultBrush, 1) { DashStyle = DashStyle };
            _innerPen.Freeze();
            return _innerPen;
        }

        private Pen CreateOuterPen()
        {
            if (_outerPen != null)
                return _outerPen;

            _outerPen = new Pen(DefaultBrush, 1);
            _outerPen.Freeze();

            return _outerPen;
        }

        /// <summary>
        /// Losing capture to anything else cancels the placement.
        /// </summary>
        private void RubberBandAdornerLostMouseCapture(object sender, MouseEventArgs e)
        {
            EndDrag(false);
        }



        /// <summary>
        /// Creates a tiled brush that outlines each repeated copy of an element inside the total bounds.
        /// </summary>
        class GridLineBrushCreator
        {
            #region Private Fields

            /// <summary>
            /// Supplies the spacing that widens each tile beyond the element size.
            /// </summary>
            private readonly Bellero.Modules.ScreenDesign.ViewModels.IObjectPositionInfo _duplicateInfo;
            /// <summary>
            /// The drawings, geometries and brushes are created on first use and then only updated,
            /// so each render reuses the same objects.
            /// </summary>
            private GeometryDrawing _drawing;
            private GeometryDrawing _innerDrawing;
            private RectangleGeometry _geometry;
            private RectangleGeometry _innerRectangle;
            private DrawingBrush _gridLineBrush;
            private DrawingBrush _innerBrush;
            private GeometryGroup _innerGeometry;

            #endregion

            #region Constructor

            public GridLineBrushCreator(Bellero.Modules.ScreenDesign.ViewModels.IObjectPositionInfo duplicateInfo)
            {
                _duplicateInfo = duplicateInfo;
            }

            #endregion Constructor

            #region Public methods

            /// <summary>
            /// Wraps the tiled inner brush in a drawing of the total size. Stretch None with
            /// top-left alignment keeps tiles at 1:1 scale, starting from the rectangle's top-left
            /// corner.
            /// </summary>
            public Brush CreateGridBrush(Pen pen, Size elementSize, Size totalSize)
            {
                // Both dimensions must be under 2 to skip; a thin element that is long on one axis
                // still gets outlines.
                if ((elementSize.Width < 2) && (elementSize.Height < 2))
                {
                    return null;
                }

                Brush innerBrush = CreateInnerGridBrush(pen, elementSize);

                if (_gridLineBrush == null)
                {
                    _geometry = new RectangleGeometry();
                    _drawing = new GeometryDrawing { Geometry = _geometry };

                    _gridLineBrush = new DrawingBrush
                    {
                        Stretch = Stretch.None,
                        AlignmentX = AlignmentX.Left,
                        AlignmentY = AlignmentY.Top,
                        Drawing = _drawing
                    };

                }

                // Updated on every call because the element and total sizes change from render to
                // render.
                _drawing.Brush = innerBrush;
                _geometry.Rect = new Rect(totalSize);

                return _gridLineBrush;
            }

            #endregion Public methods

            #region Private methods

            private Brush CreateInnerGridBrush(Pen pen, Size elementSize)
            {
                // Example: element 50×20 with spacing 45 and 0 gives a 95×20 tile holding a 50×20
                // outline at its top-left, followed by a 45-unit gap.
                Rect viewport = new Rect(elementSize);
                viewport.Width += _duplicateInfo.XDirectionSpacing;
                viewport.Height += _duplicateInfo.YDirectionSpacing;

                Rect innerRect = new Rect(elementSize);

                if (_innerBrush == null)
                {
                    _innerRectangle = new RectangleGeometry();

                    _innerGeometry = new GeometryGroup
                    {
                        Children = new GeometryCollection(new Geometry[] { _innerRectangle })
                    };

                    _innerDrawing = new GeometryDrawing { Geometry = _innerGeometry };

                    // Absolute viewport units make the tile size count in canvas units instead of
                    // fractions of the filled area.
                    _innerBrush = new DrawingBrush
                    {
                        Stretch = Stretch.None,
                        TileMode = TileMode.Tile,
                        ViewportUnits = BrushMappingMode.Absolute,
                        Drawing = _innerDrawing,
                        AlignmentX = AlignmentX.Left,
                        AlignmentY = AlignmentY.Top
                    };
                }

                _innerDrawing.Pen = pen;
                _innerBrush.Viewport = viewport;
                _innerRectangle.Rect = innerRect;

                return _innerBrush;
            }

            #endregion Private methods
        }

    }
}
