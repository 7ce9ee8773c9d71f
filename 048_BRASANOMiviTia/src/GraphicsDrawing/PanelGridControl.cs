/*
 * Paints a background grid across the element's whole rendered area, as tiled one-unit dots or as
 * dotted cell lines, and in both of those modes adds a solid cross at the centre. Changing Mode
 * swaps which of three private drawer strategies is stored in a field, and OnRender passes that
 * drawer the area, cell size and brush. The element never reports a hit, so pointer input over it
 * is not taken by it.
 */
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Windows;
using System.Windows.Media;

namespace BRASANO.MiviTia.GraphicsDrawing
{
  public class PanelGridControl : FrameworkElement, IIgnoreHitTest
  {
    /// <summary>
    /// DrawGrid fills the grid first and then draws the centre cross, so the cross is painted on
    /// top. None mode does not derive from this class and gets no cross.
    /// </summary>
    [CoverageExclude]
    private abstract class AbstractDrawer : IGridDrawer
    {
      private const int CenterLineMargin = 9;
      private const int CenterLineSize = 7;

      protected abstract void DrawGridCore(DrawingContext dc, Rect area, Size gridSize, Brush brush);

      public void DrawGrid(DrawingContext dc, Rect area, Size gridSize, Brush brush)
      {
        this.DrawGridCore(dc, area, gridSize, brush);
        this.DrawGridCenterCross(dc, area, brush);
      }

      protected virtual DashStyle LineStyle => null;

      protected void DrawLine(DrawingContext dc, Point pt1, Point pt2, Brush brush, bool dotLine = true)
      {
        // Shifting both ends by half a unit centres a 1-unit pen on a pixel row or column instead
        // of on the boundary between two. This keeps the line one pixel wide when units map to
        // device pixels.
        pt1.Offset(0.5, 0.5);
        pt2.Offset(0.5, 0.5);

        if (dotLine)
        {
          var pen = new Pen(brush, 1.0)
          {
            DashStyle = LineStyle
          };
          dc.DrawLine(pen, pt1, pt2);
          return;
        }

        var solidPen = new Pen(brush, 1.0);
        dc.DrawLine(solidPen, pt1, pt2);
      }

      private void DrawGridCenterCross(DrawingContext dc, Rect area, Brush brush)
      {
        // Example: area (0,0,200,100) gives centre (100,50), so the horizontal arm runs from x 93
        // to 108 and the vertical arm from y 43 to 58, both before the half-unit shift. Passing
        // false keeps the cross solid in every mode.
        var center = new Point(area.Width / 2, area.Height / 2);
        center.Offset(area.X, area.Y);

        this.DrawLine(dc, new Point(center.X - CenterLineSize, center.Y), new Point(center.X + CenterLineSize + 1, center.Y), brush, false);
        this.DrawLine(dc, new Point(center.X, center.Y - CenterLineSize), new Point(center.X, center.Y + CenterLineSize + 1), brush, false);
      }
    }

    [CoverageExclude]
    private class DotGridDrawer : AbstractDrawer
    {
      protected override void DrawGridCore(DrawingContext dc, Rect area, Size gridSize, Brush brush)
      {
        var center = new Point(area.Width / 2, area.Height / 2);
        var countCellHorz = (int)(center.X / gridSize.Width);
        var x = 0;

        var countCellVert = (int)(center.Y / gridSize.Height);
        var y = 0;

        // A 1×1 filled square is tiled once per cell, with the first tile at the area's top-left,
        // which puts a dot at each cell's corner. Example: 20×20 cells over a 200×100 area give
        // dots at x 0 to 180 and y 0 to 80, 50 in all. Aliased edges and Stretch.None keep each
        // dot an unblurred 1×1 instead of scaling it to the cell.
        var s = new GeometryDrawing(brush, null, new RectangleGeometry(new Rect(0, 0, 1, 1)));
        var tileBrush = new DrawingBrush();
        tileBrush.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        tileBrush.AlignmentX = AlignmentX.Left;
        tileBrush.AlignmentY = AlignmentY.Top;
        tileBrush.Viewport = new Rect(area.Left + x, area.Top + y, gridSize.Width, gridSize.Height);
        tileBrush.ViewportUnits = BrushMappingMode.Absolute;
        tileBrush.TileMode = TileMode.Tile;
        tileBrush.Stretch = Stretch.None;
        tileBrush.Drawing = s;
        dc.DrawRectangle(tileBrush, null, area);
      }
    }

    [CoverageExclude]
    private class LineGridDrawer : AbstractDrawer
    {
      protected override DashStyle LineStyle => DashStyles.Dot;

      protected override void DrawGridCore(DrawingContext dc, Rect area, Size gridSize, Brush brush)
      {
        var x = 0;

        var y = 0;

        var pen = new Pen(brush, 1.0)
        {
          DashStyle = LineStyle
        };

        // Each tile draws only its top and left edges with the dotted pen. Repeated across the
        // area, these edges join into full grid lines every GridSize units.
        var topEdge = new GeometryDrawing(null, pen, new LineGeometry(new Point(0, 0), new Point(gridSize.Width, 0)));
        var leftEdge = new GeometryDrawing(null, pen, new LineGeometry(new Point(0, 0), new Point(0, gridSize.Height)));

        var group = new DrawingGroup();
        group.Children.Add(topEdge);
        group.Children.Add(leftEdge);

        var tileBrush = new DrawingBrush();
        tileBrush.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        tileBrush.AlignmentX = AlignmentX.Left;
        tileBrush.AlignmentY = AlignmentY.Top;
        tileBrush.Viewport = new Rect(area.Left + x, area.Top + y, gridSize.Width, gridSize.Height);
        tileBrush.ViewportUnits = BrushMappingMode.Absolute;
        tileBrush.TileMode = TileMode.Tile;
        tileBrush.Stretch = Stretch.None;
        tileBrush.Drawing = group;

        dc.DrawRectangle(tileBrush, null, area);
      }
    }

    [CoverageExclude]
    private class NoneGridDrawer : IGridDrawer
    {
      public void DrawGrid(DrawingContext dc, Rect area, Size gridSize, Brush brush)
      {
      }
    }

    private interface IGridDrawer
    {
      void DrawGrid(DrawingContext dc, Rect area, Size gridSize, Brush brush);
    }

    /// <summary>
    /// AffectsRender makes any change to the brush or cell size re-run OnRender with no extra code.
    /// </summary>
    public static readonly DependencyProperty GridBrushProperty = DependencyProperty.Register("GridBrush",
        typeof(Brush), typeof(PanelGridControl),
        new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty GridSizeProperty = DependencyProperty.Register("GridSize",
        typeof(Size), typeof(PanelGridControl),
        new FrameworkPropertyMetadata(new Size(20, 20), FrameworkPropertyMetadataOptions.AffectsRender));

    /// <summary>
    /// Mode lacks AffectsRender, so OnModeChanged invalidates the visual itself. The callback does
    /// not run for the default value None, so drawer stays null until Mode is first set.
    /// </summary>
    public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode",
      typeof(GridMode), typeof(PanelGridControl), new PropertyMetadata(GridMode.None, OnModeChanged));

    private IGridDrawer drawer;

    public Brush GridBrush
    {
      get => (Brush)this.GetValue(GridBrushProperty);
      set => this.SetValue(GridBrushProperty, value);
    }

    public Size GridSize
    {
      get => (Size)this.GetValue(GridSizeProperty);
      set => this.SetValue(GridSizeProperty, value);
    }

    public GridMode Mode
    {
      get => (GridMode)this.GetValue(ModeProperty);
      set => this.SetValue(ModeProperty, value);
    }

    [CoverageExclude]
    protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
    {
      // A null result means no point over this element counts as a hit.
      return null;
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      // Covers the case where Mode was never set and drawer is still null.
      if (this.drawer == null)
      {
        this.drawer = new NoneGridDrawer();
      }

      this.drawer.DrawGrid(drawingContext, new Rect(0, 0, this.ActualWidth, this.ActualHeight), this.GridSize, this.GridBrush);
    }

    private static void OnModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      if (!(obj is PanelGridControl control))
      {
        return;
      }

      switch (control.Mode)
      {
        case GridMode.None:
          control.drawer = new NoneGridDrawer();
          break;
        case GridMode.Line:
          control.drawer = new LineGridDrawer();
          break;
        case GridMode.Dot:
          control.drawer = new DotGridDrawer();
          break;
        // An unknown value keeps the previous drawer.
        default:
          break;
      }

      control.InvalidateVisual();
    }
  }
}
