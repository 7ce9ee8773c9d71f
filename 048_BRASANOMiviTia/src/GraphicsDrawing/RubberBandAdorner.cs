/*
 * Previews duplicating an element along a row and/or a column while the user drags, and turns the
 * dragged distance into the spacing between copies. ShowAdorner stores the duplicate settings,
 * attaches the adorner, captures the mouse and makes this the static active instance; each mouse
 * move then updates the end point and redraws. OnRender calls CalculateRect, which sizes the band
 * and writes the spacing into the shared IObjectPositionInfo, and the nested brush creator reads
 * that spacing to tile one dashed outline per copy. A click or release, a key press, or lost
 * capture ends the session through EndDrag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Point = System.Windows.Point;
using BRASANO.MiviTia.Interfaces;

namespace BRASANO.MiviTia.GraphicsDrawing
{
  public class RubberBandAdorner : Adorner
  {
    /// <summary>
    /// Builds the fill that shows one outline per copy. Its brush objects are created on first use
    /// and afterwards only have their pen, viewport and rectangles updated, so every render reuses
    /// the same instances.
    /// </summary>
    private class GridLineBrushCreator
    {
      private readonly IObjectPositionInfo _duplicateInfo;
      private GeometryDrawing _drawing;
      private GeometryDrawing _innerDrawing;
      private RectangleGeometry _geometry;
      private RectangleGeometry _innerRectangle;
      private DrawingBrush _gridLineBrush;
      private DrawingBrush _innerBrush;
      private GeometryGroup _innerGeometry;

      public GridLineBrushCreator(IObjectPositionInfo duplicateInfo)
      {
        _duplicateInfo = duplicateInfo;
      }
      public Brush CreateGridBrush(Pen pen, Size elementSize, Size totalSize)
      {
        // When both sides are under 2 units, null is returned and the band is drawn with its outer
        // outline only.
        if (elementSize.Width < 2 && elementSize.Height < 2)
        {
          return null;
        }

        var innerBrush = this.CreateInnerGridBrush(pen, elementSize);
        if (this._gridLineBrush == null)
        {
          _geometry = new RectangleGeometry();
          _drawing = new GeometryDrawing
          {
            Geometry = _geometry
          };
          _gridLineBrush = new DrawingBrush
          {
            Stretch = Stretch.None,
            AlignmentX = AlignmentX.Left,
            AlignmentY = AlignmentY.Top,
            Drawing = _drawing
          };
        }

        // The outer drawing is a rectangle the size of the whole band, filled with the tiling
        // brush and aligned top-left without stretching.
        _drawing.Brush = innerBrush;
        _geometry.Rect = new Rect(totalSize);
        return _gridLineBrush;
      }

      private Brush CreateInnerGridBrush(Pen pen, Size elementSize)
      {
        // A cell is the element plus the spacing that CalculateRect just stored, but only the
        // element-sized rectangle is outlined in it, which leaves the spacing as a gap. Example: a
        // 40×30 element with spacing 30 and 0 gives 70×30 cells, each with a 40×30 outline at its
        // left.
        var cellSize = new Rect(elementSize);
        cellSize.Width += _duplicateInfo.XDirectionSpacing;
        cellSize.Height += _duplicateInfo.YDirectionSpacing;

        var elementRectangle = new Rect(elementSize);

        if (_innerBrush == null)
        {
          _innerRectangle = new RectangleGeometry();
          _innerGeometry = new GeometryGroup()
          {
            Children = new GeometryCollection(new Geometry[]
            {
              _innerRectangle,
            })
          };
          _innerDrawing = new GeometryDrawing
          {
            Geometry = _innerGeometry
          };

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
        _innerBrush.Viewport = cellSize;
        _innerRectangle.Rect = elementRectangle;

        return _innerBrush;
      }
    }

    private static readonly DashStyle DashStyle = new DashStyle(
      new double[] { 1, 3, 1 },
      3);

    private static readonly Brush DefaultBrush = Brushes.CornflowerBlue;

    /// <summary>
    /// When true, the band follows the pointer while the left button is held and a release applies
    /// it. When false, it follows the pointer with the button up and a click applies it.
    /// </summary>
    private bool _checkPressed = false;

    private HorizontalDirection _horizontalDirection;
    private IObjectPositionInfo _objectPositionInfo;
    private VerticalDirection _verticalDirection;
    private readonly HostContainer _hostContainer;
    /// <summary>
    /// Target of the application-wide key handler. EndDrag clears it only when it still refers to
    /// this instance.
    /// </summary>
    private static RubberBandAdorner _activeAdorner;

    private Rect? _elementBounds;
    private GridLineBrushCreator _elementBrush;
    private Point? _endPoint;
    private bool _isEnabled;
    private Pen _outerPen;
    private Pen _innerPen;
    private int _xDirectionCount;
    private int _yDirectionCount;

    static RubberBandAdorner()
    {
      // This is a class handler on every UIElement, registered once for the type. Any key pressed
      // anywhere in the application cancels the active drag.
      EventManager.RegisterClassHandler(typeof(UIElement), KeyDownEvent, new KeyEventHandler(OnAnyRubberBandAdornerKeyDown));
    }

    public RubberBandAdorner(HostContainer adornedElement) : base(adornedElement)
    {
      _hostContainer = adornedElement;
      LostMouseCapture += RubberBandAdornerLostMouseCapture;
    }

    private static void OnAnyRubberBandAdornerKeyDown(object sender, KeyEventArgs e)
    {
      _activeAdorner?.OnRubberBandAdornerKeyDown(sender, e);
    }

    public void ShowAdorner(Rect elementBounds, IObjectPositionInfo objectPositionInfo, bool pressed = false)
    {
      _objectPositionInfo = objectPositionInfo;
      // An axis that is turned off counts as one copy, so the band keeps the element's size along
      // that axis.
      _xDirectionCount = _objectPositionInfo.IsXDirection ? _objectPositionInfo.XDirectionCount : 1;
      _yDirectionCount = _objectPositionInfo.IsYDirection ? _objectPositionInfo.YDirectionCount : 1;
      _elementBrush = new GridLineBrushCreator(_objectPositionInfo);

      SetDirection();

      _checkPressed = pressed;

      _elementBounds = elementBounds;
      AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(AdornedElement);
      // Without an adorner layer, the settings are kept but nothing is shown, captured or enabled.
      // Removing before adding keeps a repeated call from adding the adorner twice.
      if (adornerLayer == null) return;
      adornerLayer.Remove(this);
      adornerLayer.Add(this);

      if (!IsMouseCaptured)
        CaptureMouse();

      _isEnabled = true;
      _activeAdorner = this;

      // Seeding the end point with the current pointer position lets the first render draw a band
      // before any move arrives.
      _endPoint = Mouse.GetPosition(AdornedElement);
      InvalidateVisual();
    }

    private void OnRubberBandAdornerKeyDown(object sender, KeyEventArgs e)
    {
      EndDrag(false);
    }

    private void SetDirection()
    {
      _horizontalDirection = HorizontalDirection.LeftToRight;
      _verticalDirection = VerticalDirection.BottomToTop;
      // The defaults are left-to-right and bottom-to-top. BottomToLeft and LeftToBottom appear in
      // both lists, so they flip both axes.
      if (_objectPositionInfo.Direction == Defines.DuplicateDirection.BottomToLeft ||
          _objectPositionInfo.Direction == Defines.DuplicateDirection.LeftToTop ||
          _objectPositionInfo.Direction == Defines.DuplicateDirection.LeftToBottom ||
          _objectPositionInfo.Direction == Defines.DuplicateDirection.TopToLeft)
      {
        _horizontalDirection = HorizontalDirection.RightToLeft;
      }

      if (_objectPositionInfo.Direction == Defines.DuplicateDirection.BottomToLeft ||
          _objectPositionInfo.Direction == Defines.DuplicateDirection.BottomToRight ||
          _objectPositionInfo.Direction == Defines.DuplicateDirection.RightToBottom ||
          _objectPositionInfo.Direction == Defines.DuplicateDirection.LeftToBottom)
      {
        _verticalDirection = VerticalDirection.TopToBottom;
      }
    }

    public void EndDrag(bool completed)
    {
      // The guard makes EndDrag run only once per session. _isEnabled is cleared before capture is
      // released because the release raises LostMouseCapture, whose handler calls EndDrag(false)
      // and must return early instead of repeating the cleanup.
      if (!_isEnabled) return;
      _isEnabled = false;
      if (_activeAdorner == this) _activeAdorner = null;

      if (IsMouseCaptured)
        ReleaseMouseCapture();

      var layer = AdornerLayer.GetAdornerLayer(AdornedElement);
      layer?.Remove(this);

      _elementBounds = null;
      _endPoint = null;

      if (completed)
      {
        _hostContainer.RaiseDuplicateMarginsApplied();
      }
    }

    protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
    {
      // Every tested point counts as a hit, so the adorner receives mouse input even where nothing
      // is drawn.
      return new PointHitTestResult(this, hitTestParameters.HitPoint);
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      if (_checkPressed == false)
      {
        this.EndDrag(true);
        e.Handled = true;
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      // Each mode tracks the pointer only while the button is in that mode's expected state. The
      // opposite state ends the session without applying it.
      if (_checkPressed) {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
          if (!IsMouseCaptured)
            CaptureMouse();

          _endPoint = e.GetPosition(AdornedElement);
          InvalidateVisual();
        }
        else
        {
          EndDrag(false);
        }
      }
      else
      {
        if (e.LeftButton != MouseButtonState.Pressed)
        {
          if (!IsMouseCaptured)
            CaptureMouse();

          _endPoint = e.GetPosition(AdornedElement);
          InvalidateVisual();
        }
        else
        {
          EndDrag(false);
        }
      }

      // Moves are marked handled, so they do not reach the elements beneath while the band is
      // shown.
      e.Handled = true;
    }

    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
      if (_checkPressed)
      {
        this.EndDrag(true);
        e.Handled = true;
      }
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      base.OnRender(drawingContext);

      if (_elementBounds == null) return;
      var rect = CalculateRect();
      if (!rect.HasValue) return;

      // CalculateRect runs before CreateGridBrush because it writes the spacing that the brush
      // uses for its cell size.
      var elementBrush = _elementBrush.CreateGridBrush(CreateElementPen(), _elementBounds.Value.Size, rect.Value.Size);
      var guidelines = new GuidelineSet();
      var outerPen = CreateOuterPen();

      // Guidelines offset by half the pen width snap the 1-unit outline to device pixels, so its
      // edges stay sharp.
      var halfPenWidth = outerPen.Thickness / 2;
      guidelines.GuidelinesX.Add(rect.Value.X + halfPenWidth);
      guidelines.GuidelinesX.Add(rect.Value.Right + halfPenWidth);
      guidelines.GuidelinesY.Add(rect.Value.Y + halfPenWidth);
      guidelines.GuidelinesY.Add(rect.Value.Bottom + halfPenWidth);

      drawingContext.PushGuidelineSet(guidelines);
      drawingContext.DrawRectangle(elementBrush, outerPen, rect.Value);
      drawingContext.Pop();
    }

    private Rect? CalculateRect()
    {
      if (_elementBounds == null || _endPoint == null) return null;

      var origin = _elementBounds.Value;
      var endPoint = _endPoint.Value;

      var startCoord = new Point();
      var endCoord = new Point();

      // A count of 0 is treated as a single copy, so it is never used as a divisor in the spacing.
      var countOfX = Math.Max(1, _xDirectionCount);
      var countOfY = Math.Max(1, _yDirectionCount);

      // Along each axis, the band starts at the element's edge on the direction's starting side
      // and reaches toward the pointer, but it is never shorter than count element widths or
      // heights. With a count of 1, the band matches the element and ignores the pointer.
      if (_horizontalDirection == HorizontalDirection.RightToLeft)
      {
        startCoord.X = origin.Right;

        if (countOfX == 1)
        {
          endCoord.X = origin.Left;
        }
        else
        {
          endCoord.X = endPoint.X;
          if (startCoord.X - endCoord.X < origin.Width * _xDirectionCount)
          {
            endCoord.X = startCoord.X - origin.Width * _xDirectionCount;
          }
        }
      }
      else
      {
        startCoord.X = origin.X;

        if (countOfX == 1)
        {
          endCoord.X = origin.Right;
        }
        else
        {
          endCoord.X = endPoint.X;
          // Example: element at X 100, width 40, count 3. A pointer at 150 is less than 120 from
          // the start, so the end becomes 220; a pointer at 280 is kept.
          if (endCoord.X - startCoord.X < origin.Width * _xDirectionCount)
          {
            endCoord.X = startCoord.X + origin.Width * _xDirectionCount;
          }
        }
      }

      if (_verticalDirection == VerticalDirection.BottomToTop)
      {
        startCoord.Y = origin.Bottom;

        endCoord.Y = endPoint.Y;
        if (countOfY == 1)
        {
          endCoord.Y = origin.Top;
        }
        else if (startCoord.Y - endCoord.Y < origin.Height * _yDirectionCount)
        {
          endCoord.Y = startCoord.Y - origin.Height * _yDirectionCount;
        }
      }
      else
      {
        startCoord.Y = origin.Y;

        if (countOfY == 1)
        {
          endCoord.Y = origin.Bottom;
        }
        else
        {
          endCoord.Y = endPoint.Y;
          if (endCoord.Y - startCoord.Y < origin.Height * _yDirectionCount)
          {
            endCoord.Y = startCoord.Y + origin.Height * _yDirectionCount;
          }
        }
      }

      // Rect normalises the two corners, so bands that grow left or up still get a positive size.
      var totalDrawRect = new Rect(startCoord, endCoord);

      // X direction
      var xSpacing = Math.Max(0,
        (totalDrawRect.Width - (origin.Width * countOfX)) / countOfX);
      // increased by the number of gaps
      xSpacing += xSpacing / Math.Max(1, (countOfX - 1));
      // The surplus beyond the copies' total size is divided by the count and then raised by
      // 1/(count−1) of itself, which together spreads it over the count−1 gaps. Example: width
      // 180, element 40, count 3 gives (180−120)/3 = 20, plus 20/2 = 10, for 30, so copies at 100,
      // 170 and 240 end at 280. The cast truncates the result.
      _objectPositionInfo.XDirectionSpacing = (Int32)xSpacing;

      // Y direction
      var ySpacing = Math.Max(0,
        (totalDrawRect.Height - (origin.Height * countOfY)) / countOfY);
      // increased by the number of gaps
      ySpacing += ySpacing / Math.Max(1, (countOfY - 1));
      // The vertical spacing uses the same calculation. A count of 1 makes the band the element's
      // height, so the spacing is 0.
      _objectPositionInfo.YDirectionSpacing = (Int32)ySpacing;

      return totalDrawRect;
    }

    private Pen CreateElementPen()
    {
      // Both pens are built once, frozen and cached for reuse on every render.
      if (_innerPen != null)
      {
        return _innerPen;
      }

      _innerPen = new Pen(DefaultBrush, 1)
      {
        DashStyle = DashStyle
      };

      _innerPen.Freeze();

      return _innerPen;
    }

    private Pen CreateOuterPen()
    {
      if (_outerPen != null)
      {
        return _outerPen;
      }

      _outerPen = new Pen(DefaultBrush, 1);

      _outerPen.Freeze();

      return _outerPen;
    }

    /// <summary>
    /// Losing capture cancels the session without applying it.
    /// </summary>
    private void RubberBandAdornerLostMouseCapture(object sender, MouseEventArgs e)
    {
      EndDrag(false);
    }

  }
}
