/*
 * Renders shapes, images, paths and text onto a WPF DrawingContext from state set beforehand by
 * SetPen, SetBrush, SetFont and SetFillLevel. Most shape methods flip or reject boxes with
 * negative sizes, refit any gradient brush to the shape through UpdateBySize, then fill with
 * fillBrush and outline with strokePen. A dashed stroke is drawn in two passes, with backPen
 * underneath. While a fill level is on, closed shapes are painted in the level background brush,
 * and only the part inside FillLevelHelper's clip rectangle gets the fill brush. Text is laid out
 * by TextHelper and drawn with the stroke pen's brush, either horizontally or turned a quarter
 * turn for the vertical direction. Clips and transforms pushed by SetNewClip, SetTransform and
 * Translate stay on the context until RestorePainter pops them, one per call.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BRASANO.GalbeNor.Models.DrawingUtilities;

using Pen = System.Windows.Media.Pen;
using Point = System.Windows.Point;
using Brushes = System.Windows.Media.Brushes;
using FontStyle = System.Windows.FontStyle;
using BRASANOIntf = BRASANO.GalbeNor.Interfaces.Models;
using SGM = BRASANO.GalbeNor.Models;
using SGMDU = BRASANO.GalbeNor.Models.DrawingUtilities;

namespace BRASANO.GalbeNor.Models
{
    /// <summary>
    /// Holds the pen, brush, fill-level, arrow and font state that the public setters write and the
    /// Draw methods read. The DrawingContext is supplied once in the constructor, and every push
    /// made on it is matched either inside the drawing method or by a later RestorePainter.
    /// </summary>
    public class Graphic2D : BRASANOIntf.IGraphic2D
    {

        #region private members

        /// <summary>
        /// Second pen, drawn under strokePen when the stroke is dashed. It takes the pattern
        /// brush's background colour and BackPattern, so the gaps of a dash show this pen's colour.
        /// SetPen leaves it null for solid strokes.
        /// </summary>
        private Pen backPen;
        private System.Windows.Media.DrawingContext context;

        /// <summary>
        /// Arrow style codes read from the arrow style collection in SetPen. Values 1 to 4 make
        /// HasMarker true and switch lines, arcs and paths to marker geometry.
        /// </summary>
        private int endArrow;
        /// <summary>
        /// Pen used only as a holder for the current fill brush. Its Brush is replaced by SetBrush,
        /// and by UpdateBySize when the fill is a gradient.
        /// </summary>
        private Pen fillBrush;
        /// <summary>
        /// Holds the brush painted over the whole shape before the clipped fill is drawn while a
        /// fill level is active.
        /// </summary>
        private Pen fillLevelBackground;
        /// <summary>
        /// Keeps the fill level and fill position values and turns them into the clip rectangle for
        /// the filled part of a shape.
        /// </summary>
        private SGMDU.FillLevelHelper fillLevelHelper;
        /// <summary>
        /// Kept only when the brush passed to SetBrush or SetPen is a gradient, so that
        /// UpdateBySize can refit it to each shape's bounds.
        /// </summary>
        private IGradientBrush gradientBrush;
        private IGradientBrush gradientStrokePen;
        private int startArrow;
        /// <summary>
        /// Outline and text pen. It is null until SetPen runs, and SetPen leaves it null when the
        /// brush lacks either a foreground brush or a foreground pattern.
        /// </summary>
        private Pen strokePen;

        /// <summary>
        /// Set by SetFillLevel and cleared by ClearFillLevel. While it is set, closed shapes and
        /// images take the fill-level path instead of a plain fill.
        /// </summary>
        private bool useFillLevel;

        /// <summary>
        /// When set, DrawConvexPolygon takes its fill clip from the stored minimum and maximum
        /// positions rather than from the polygon box.
        /// </summary>
        private bool useFillPosition;

        #endregion

        #region constructor

        /// <summary>
        /// Only the fill holders and the helper are created here. strokePen and backPen stay null
        /// and fontSize stays 0 until SetPen and SetFont run, so text methods return early before
        /// the first SetFont.
        /// </summary>
        public Graphic2D(DrawingContext context)
        {
            this.context = context;

            useFillLevel = false;
            useFillPosition = false;
            startArrow = 0;
            endArrow = 0;
            fillLevelHelper = new SGMDU.FillLevelHelper();
            fillBrush = new Pen();
            fillLevelBackground = new Pen();
        }
       
        #endregion

        #region IGraphic2D
        
        /// <summary>
        /// Turns off both the fill level and the fill position. The values stored in the helper and
        /// the background brush are kept but no longer used for drawing.
        /// </summary>
        public void ClearFillLevel()
        {
            useFillLevel = false;
            useFillPosition = false;
        }

        /// <summary>
        /// Strokes an elliptical arc inside the box without filling it. A negative size flips the
        /// box: width -20 at x 50 becomes width 20 at x 30. With arrow markers, the arc and its
        /// heads are built as one outline geometry filled with the stroke brush, so no pen is
        /// passed. A dashed stroke first draws the background pen along a plain arc that
        /// AdjustedGeometry has fitted to the arrow ends.
        /// </summary>
        public void DrawArc(int pointX, int pointY, int width, int height, int startAngle, int endAngle)
        {
            int x = pointX;
            int y = pointY;
            int w = width;
            int h = height;
            if (w < 0){w *= -1; x -= w;}
            if (h < 0){h *= -1; y -= h;}
            if (HasMarker()){
                var arc = SGM.DrawingUtilities.GeometryHelper.CreateArcGeometry(x, y, w, h, startAngle, endAngle, strokePen, startArrow, endArrow);
                var bounds = arc.Bounds;
                // Gradients are refitted to the arc geometry's own bounds, not to the ellipse box,
                // and isLogical is passed as false.
                UpdateBySize((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height, false);
                if (IsStrokePattern()){
                    var bg = SGM.DrawingUtilities.GeometryHelper.CreateArcGeometry(x, y, w, h, startAngle, endAngle);
                    bg = SGM.DrawingUtilities.GeometryHelper.AdjustedGeometry(bg, startArrow, endArrow, backPen);
                    context.DrawGeometry(backPen.Brush, backPen, bg);
                    context.DrawGeometry(strokePen.Brush, null, arc);
                }else{
                    context.DrawGeometry(strokePen.Brush, null, arc);
                }
            }else{
                var arc = SGM.DrawingUtilities.GeometryHelper.CreateArcGeometry(x, y, w, h, startAngle, endAngle);
                var bounds = arc.Bounds;
                UpdateBySize((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height, false);
                // The background pen goes first and the dashed stroke on top, so the dash gaps
                // show the background colour.
                if (IsStrokePattern()) {
                    context.DrawGeometry(null, backPen, arc);
                    context.DrawGeometry(null, strokePen, arc);
                }else{
                    context.DrawGeometry(null, strokePen, arc);
                }
            }
        }

        /// <summary>
        /// Draws a ring segment between the outer ellipse and an inner radius. An empty or negative
        /// box draws nothing, and an insideRadius of zero or less falls back to a filled pie. An
        /// insideRadius of 180 or more with a nonzero sweep falls back to an unfilled arc.
        /// Otherwise CreateArchGeometry builds the band from the pen thickness and whether the pen
        /// is patterned.
        /// </summary>
        public void DrawArch(int pointX, int pointY, int width, int height, int insideRadius, int startAngle, int endAngle)
        {
            int x = pointX;
            int y = pointY;
            int w = width;
            int h = height;
            if (w <= 0 || h <= 0) return;
            if (insideRadius <= 0) {
                DrawPie(x, y, w, h, startAngle, endAngle);
                return;
            }

            int sweepAngle = SGM.DrawingUtilities.GeometryHelper.SweepAngle(startAngle, endAngle);
            if (insideRadius >= 180 && sweepAngle != 0) {
                DrawArc(x, y, w, h, startAngle, endAngle);
                return;
            }
            
            var arch = SGM.DrawingUtilities.GeometryHelper.CreateArchGeometry(x, y, w, h, insideRadius, startAngle, endAngle, strokePen?.Thickness ?? 0, strokePen.IsPattern());
            var bounds = arch.Bounds;
            // Unlike DrawArc, this passes the geometry bounds to the gradient refit as logical
            // coordinates.
            UpdateBySize((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height, true);
            if (!useFillLevel)
            {
                if (!IsStrokePattern())
                {
                    context.DrawGeometry(fillBrush.Brush, strokePen, arch);
                }
                else {
                    context.DrawGeometry(fillBrush.Brush, backPen, arch);
                    context.DrawGeometry(null, strokePen, arch);
                }
            }
            else {
                // The fill clip is computed from the outer box, so the fill level is measured
                // against the whole ellipse and not against the band alone.
                Rect fillArea = fillLevelHelper.ClipRect(x, y, w, h);
                DrawFillLevelGeometry(x, y, w, h, arch, fillArea);
            }
        }

        /// <summary>
        /// Points are relative to the box origin. The context is translated to (x, y) first, so
        /// gradient fitting and the fill clip use local coordinates starting at 0. The figure
        /// starts at the first point, adds a line to each following point and is closed back to the
        /// start. A points object that is not a list, or is empty, returns before the translation
        /// is pushed, which keeps the final Pop balanced.
        /// </summary>
        public void DrawConvexPolygon(int pointX, int pointY, int width, int height, object points, int count, bool zeroRadius = false)
        {
            int x = pointX;
            int y = pointY;
            int w = width;
            int h = height;
            if (w < 0) { w *= -1; x -= w; }
            if (h < 0) { h *= -1; y -= h; }
            var pointList = points as IList<Point>;
            if (pointList == null || !pointList.Any()) return;
            context.PushTransform(new TranslateTransform(x, y));
            UpdateBySize(0, 0, w, h);
            var path = new PathFigure { StartPoint = pointList.First(), IsClosed = true };
            foreach (var p in pointList.Skip(1)) SGM.DrawingUtilities.GeometryHelper.LineTo(path, p);
            var geometry = new PathGeometry();
            geometry.Figures.Add(path);
            if (!useFillLevel)
            {
                if (!IsStrokePattern())
                {
                    if (!zeroRadius) context.DrawGeometry(fillBrush.Brush, strokePen, geometry);
                    else {
                        // The shared stroke pen is cloned so that the miter change applies to this
                        // polygon only, and later shapes still get the miter limit of 5 set in
                        // SetPen.
                        var zeroRadiusPen = strokePen.Clone();
                        zeroRadiusPen.MiterLimit = 0;
                        context.DrawGeometry(fillBrush.Brush, zeroRadiusPen, geometry);
                    }
                }
                else
                {
                    context.DrawGeometry(fillBrush.Brush, backPen, geometry);
                    if (!zeroRadius) context.DrawGeometry(null, strokePen, geometry);
                    else {
                        var zeroRadiusPen = strokePen.Clone();
                        zeroRadiusPen.MiterLimit = 0;
                        context.DrawGeometry(null, zeroRadiusPen, geometry);
                    }
                }
            }
            else
            {
                Rect area = default(Rect);
                // In fill position mode the clip comes from the stored extents. For minX 0, maxX
                // 40, minY 10 and maxY 30, ClipRect receives (0, 10, 40, 20).
                if (useFillPosition) {
                    var pointMinMax = fillLevelHelper.FillPositonMinMax();
                    double minPointX = pointMinMax.Item1;
                    double maxPointX = pointMinMax.Item2;
                    double minPointY = pointMinMax.Item3;
                    double maxPointY = pointMinMax.Item4;
                    area = fillLevelHelper.ClipRect(minPointX, minPointY, maxPointX - minPointX, maxPointY - minPointY);
                }
                else {
                    area = fillLevelHelper.ClipRect(0, 0, w, h);
                }
                // Same layering as DrawFillLevelGeometry: the whole polygon in the background
                // colour, then the fill clipped to the level, then the outline over both.
                context.DrawGeometry(fillLevelBackground.Brush, backPen, geometry);
                context.PushClip(new RectangleGeometry(area));
                context.DrawGeometry(fillBrush.Brush, backPen, geometry);
                context.Pop();
                if (!zeroRadius) context.DrawGeometry(null, strokePen, geometry);
                else {
                    var zeroRadiusPen = strokePen.Clone();
                    zeroRadiusPen.MiterLimit = 0;
                    context.DrawGeometry(null, zeroRadiusPen, geometry);
                }
            }
            // Removes the translation pushed at the start.
            context.Pop();
        }

        /// <summary>
        /// Draws the path at its current size; unlike DrawPath, no AdjustSizeTo call is made first.
        /// Anything that is not an IPath is ignored.
        /// </summary>
        public void DrawCosmeticPath(object path, int pointX, int pointY)
        {
            var pathObject = path as BRASANOIntf.IPath;
            if (pathObject == null) return;
            DrawPathInternal(pathObject, pointX, pointY);
        }

        /// <summary>
        /// Ellipse with a hole of insideRadius, drawn like the other closed shapes. A non-positive
        /// size draws nothing instead of being flipped. The gradient is fitted to the full box
        /// before the geometry is built.
        /// </summary>
        public void DrawDoughnut(int pointX, int pointY, int width, int height, int insideRadius)
        {
            int x = pointX;
            int y = pointY;
            int w = width;
            int h = height;
            if (w <= 0 || h <= 0) return;
            UpdateBySize(x, y, w, h);
            var geometry = SGM.DrawingUtilities.GeometryHelper.CreateDoughnutGeometry(x, y, w, h, insideRadius, strokePen?.Thickness ?? 0);
            if (!useFillLevel)
            {
                if (!IsStrokePattern())
                {
                    context.DrawGeometry(fillBrush.Brush, strokePen, geometry);
                }
                else {
                    context.DrawGeometry(fillBrush.Brush, backPen, geometry);
                    context.DrawGeometry(null, strokePen, geometry);
                }
            }
            else {
                Rect fillArea = fillLevelHelper.ClipRect(x, y, w, h);
                DrawFillLevelGeometry(x, y, w, h, geometry, fillArea);
            }
        }

        /// <summary>
        /// WPF draws ellipses from a centre and two radii, so the box is converted: box (10, 20,
        /// 40, 30) gives centre (30, 35) and radii 20 and 15. The fill-level branch needs a
        /// Geometry, so it builds an EllipseGeometry from the same box.
        /// </summary>
        public void DrawEllipse(int pointX, int pointY, int width, int height)
        {
            int x = pointX;
            int y = pointY;
            int w = width;
            int h = height;
            if (w < 0) { w *= -1; x -= w; }
            if (h < 0) { h *= -1; y -= h; }
            UpdateBySize(x, y, w, h);
            if (!useFillLevel)
            {
                var rect = new Rect(x, y, w, h);
                if (IsStrokePattern())
                {
                    context.DrawEllipse(fillBrush.Brush, backPen, rect.Center(), rect.Width / 2, rect.Height / 2);
                    context.DrawEllipse(null, strokePen, rect.Center(), rect.Width / 2, rect.Height / 2);
                }
                else
                {
                    context.DrawEllipse(fillBrush.Brush, strokePen, rect.Center(), rect.Width / 2, rect.Height / 2);
                }
            }
            else {
                Rect fillArea = fillLevelHelper.ClipRect(x, y, w, h);
                var geometry = new EllipseGeometry(new Rect(x, y, w, h));
                DrawFillLevelGeometry(x, y, w, h, geometry, fillArea);
            }
        }

        /// <summary>
        /// Only IImage objects are drawn, and they use the default proportional mode.
        /// </summary>
        public void DrawImage(object image, int pointX, int pointY, int width, int height, bool disableTransform, bool smooth = true)
        {
            if (image is BRASANOIntf.IImage) DrawImageShared(image as BRASANOIntf.IImage, pointX, pointY, width, height, disableTransform, smooth);
        }

        /// <summary>
        /// With disableTransform, the image is placed at (x, y) at its own WPF size, and the passed
        /// size is ignored for placement. Otherwise it is stretched to the box. Mode 0 reloads the
        /// image from the file behind its source URI and crops the top-left w by h pixels before
        /// drawing. No gradient refit happens for images.
        /// </summary>
        public void DrawImageShared(BRASANOIntf.IImage data, int pointX, int pointY, int width, int height, bool disableTransform, bool smooth, int proportionalMode = 1/*MODE.PROPORTIONAL*/)
        {
            int x = pointX;
            int y = pointY;
            int w = width;
            int h = height;
            if (w < 0) { w *= -1; x -= w; }
            if (h < 0) { h *= -1; y -= h; }

            // Images that are not BitmapImage instances return without drawing.
            var img = data.GetImage() as BitmapImage;
            if (img == null) return;
            Rect area;
            if (disableTransform)
            {
                area = new Rect(x, y, img.Width, img.Height);
            }
            else
            {
                area = new Rect(x, y, w, h);
            }
            
            if(proportionalMode == 0)
            {
                // Both System.Drawing bitmaps are disposed here. The cropped copy is converted
                // into a frozen BitmapImage first, so the result no longer depends on either
                // bitmap.
                using (var source = new Bitmap(img.UriSource.LocalPath))
                {
                    using (var cropped = source.Clone(new Rectangle(0, 0, w, h), source.PixelFormat))
                        img = ConvertBitmapToBitmapImage(cropped);
                }
            }
            // With a fill level, the whole box is painted with the background brush, and only the
            // part of the image inside the level's clip is drawn over it.
            if (useFillLevel)
            {
                Rect fillArea = fillLevelHelper.ClipRect(x, y, w, h);
                context.DrawRectangle(fillLevelBackground.Brush, null, new Rect(x, y, w, h));
                context.PushClip(new RectangleGeometry(fillArea));
                context.DrawImage(img, area);
                context.Pop();
            }
            else {
                context.DrawImage(img, area);
            }
        }

        /// <summary>
        /// Gradient fitting uses bounds from Stroker.boundingRectIncludePenWidth. When no stroke
        /// pen is set, a new default Pen is used for that measurement.
        /// </summary>
        public void DrawLine(int pointX1, int pointY1, int pointX2, int pointY2)
        {
            var bounds = SGM.DrawingUtilities.Stroker.boundingRectIncludePenWidth(pointX1, pointY1, pointX2, pointY2, strokePen ?? new Pen());
            UpdateBySize((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
            // With arrows, the line and its heads form one outline geometry, filled with the
            // stroke brush and drawn with no pen. A dashed stroke also draws the background pen
            // along the plain line, adjusted for the arrow ends.
            if (HasMarker())
            {
                var geom = SGM.DrawingUtilities.GeometryHelper.CreateLineGeometry(pointX1, pointY1, pointX2, pointY2, strokePen, startArrow, endArrow);
                if (IsStrokePattern())
                {
                    var bg = SGM.DrawingUtilities.GeometryHelper.CreateLineGeometry(pointX1, pointY1, pointX2, pointY2);
                    bg = SGM.DrawingUtilities.GeometryHelper.AdjustedGeometry(bg, startArrow, endArrow, backPen);
                    context.DrawGeometry(backPen.Brush, backPen, bg);
                    context.DrawGeometry(strokePen.Brush, null, geom);
                }
                else
                {
                    context.DrawGeometry(strokePen.Brush, null, geom);
                }
            }
            else
            {
                // Without arrows, the pens draw the segment directly, with the background pen
                // first when the stroke is dashed.
                var p1 = new Point(pointX1, pointY1);
                var p2 = new Point(pointX2, pointY2);
                if (IsStrokePattern())
                {
                    context.DrawLine(backPen, p1, p2);
                    context.DrawLine(strokePen, p1, p2);
                }
                else
                {
                    context.DrawLine(strokePen, p1, p2);
                }
            }
        }

        /// <summary>
        /// Resizes the path through AdjustSizeTo, with no size given, before drawing it at the
        /// offset.
        /// </summary>
        public void DrawPath(object path, int pointX, int pointY)
        {
            var pathObject = path as BRASANOIntf.IPath;
            if (pathObject == null) return;
            pathObject.AdjustSizeTo();
            DrawPathInternal(pathObject, pointX, pointY);
        }

        /// <summary>
        /// Resizes the path to width by height before drawing. The offset is applied as a
        /// translation in DrawPathInternal.
        /// </summary>
        public void DrawPath(object path, int pointX, int pointY, int width, int height)
        {
            BRASANOIntf.IPath pathObject = path as BRASANOIntf.IPath;
            if (pathObject == null) return;
            pathObject.AdjustSizeTo(width, height);
            DrawPathInternal(pathObject, pointX, pointY);
        }

        /// <summary>
        /// Filled ellipse sector from startAngle to endAngle. Whether the stroke is dashed is
        /// passed into the geometry builder, and the fill-level clip uses the full ellipse box.
        /// </summary>
        public void DrawPie(int pointX, int pointY, int width, int height, int startAngle, int endAngle)
        {
            int x = pointX;
            int y = pointY;
            int w = width;
            int h = height;
            if (w < 0) { w *= -1; x -= w; }
            if (h < 0) { h *= -1; y -= h; }
            UpdateBySize(x, y, w, h);
            var pie = SGM.DrawingUtilities.GeometryHelper.CreatePieGeometry(x, y, w, h, startAngle, endAngle, IsStrokePattern());
            if (!useFillLevel)
            {
                if (!IsStrokePattern()) {
                    context.DrawGeometry(fillBrush.Brush, strokePen, pie);
                }
                else {
                    context.DrawGeometry(fillBrush.Brush, backPen, pie);
                    context.DrawGeometry(null, strokePen, pie);
                }
            }
            else {
                Rect fillArea = fillLevelHelper.ClipRect(x, y, w, h);
                DrawFillLevelGeometry(x, y, w, h, pie, fillArea);
            }
        }

        /// <summary>
        /// Negative corner radii are raised to 0. Any corner type other than 1 or 2 discards the
        /// radii and gives square corners, so cornerType 3 with radii of 5 draws a plain rectangle.
        /// </summary>
        public void DrawRectangle(int pointX, int pointY, int width, int height,
            int cornerLeft, int cornerTop, int cornerRight, int cornerBottom , int cornerType = 1)
        {
            int x = pointX;
            int y = pointY;
            int w = width;
            int h = height;
            if (w < 0) { w *= -1; x -= w; }
            if (h < 0) { h *= -1; y -= h; }

            cornerLeft = cornerLeft < 0 ? 0 : cornerLeft;
            cornerTop = cornerTop < 0 ? 0 : cornerTop;
            cornerRight = cornerRight < 0 ? 0 : cornerRight;
            cornerBottom = cornerBottom < 0 ? 0 : cornerBottom;
            UpdateBySize(x, y, w, h);
            if (cornerType != 2/*EDGE*/ && cornerType != 1/*ARC*/) {
                cornerLeft = cornerTop = cornerRight = cornerBottom = 0;
            }
            var rect = SGM.DrawingUtilities.GeometryHelper.CreateRectangleGeometry(x, y, w, h, cornerLeft, cornerTop, cornerRight, cornerBottom, cornerType);
            if (!useFillLevel)
            {
                if (!IsStrokePattern())
                {
                    context.DrawGeometry(fillBrush.Brush, strokePen, rect);
                }
                else {
                    context.DrawGeometry(fillBrush.Brush, backPen, rect);
                    context.DrawGeometry(null, strokePen, rect);
                }
            }
            else {
                Rect fillArea = fillLevelHelper.ClipRect(x, y, w, h);
                DrawFillLevelGeometry(x, y, w, h, rect, fillArea);
            }
        }
        /// <summary>
        /// Nothing is drawn until SetFont has set a positive size, and nothing is drawn for empty
        /// text or a non-positive box. Tabs become a run of spaces. The gradient is fitted to the
        /// box even when textOption turns out not to be an ITextLayout. Rich text goes through
        /// DrawDocument, vertical text through DrawTextV and all other text through DrawTextH.
        /// </summary>
        public void DrawText(string text, int pointX, int pointY, int width, int height, object textOption)
        {
            int x = pointX;
            int y = pointY;
            int w = width;
            int h = height;
            if (fontSize <= 0) return;
            if (string.IsNullOrEmpty(text)) return;
            if (w <= 0 || h <= 0) return;
            text = text.Replace("\t", "              ");
            UpdateBySize(x, y, w, h, false);
            var option = textOption as BRASANOIntf.ITextLayout;
            if (option == null) return;
            if (option.RichText)
            {
                DrawDocument(text, x, y, w, h, option);
                return;
            }

            // Vertical text is laid out in a frame turned a quarter turn, so the option is rotated
            // to match. Each padding takes the next side's value: left takes top, top takes right,
            // right takes bottom and bottom takes left. For alignment, top 32 becomes left 1 and
            // bottom 64 becomes right 2; left 1 becomes bottom 64 and right 2 becomes top 32.
            // Other values become centre. Width and height are swapped in the DrawTextV call.
            if (option.Direction == 1/*VERTICAL*/)
            {
                int paddingLeft = option.PaddingLeft;
                option.PaddingLeft = option.PaddingTop;
                option.PaddingTop = option.PaddingRight;
                option.PaddingRight = option.PaddingBottom;
                option.PaddingBottom = paddingLeft;
                int horizontalAlignment = option.HorizontalAlignment;
                int verticalAlignment = option.VerticalAlignment;
                switch (verticalAlignment)
                {
                    case 32: option.HorizontalAlignment = 1; break;
                    case 64: option.HorizontalAlignment = 2; break;
                    case 128: default: option.HorizontalAlignment = 4; break;
                }
                switch (horizontalAlignment)
                {
                    case 1: option.VerticalAlignment = 64; break;
                    case 2: option.VerticalAlignment = 32; break;
                    case 4: default: option.VerticalAlignment = 128; break;
                }
                DrawTextV(text, x, y, h, w, option);
                // The caller's option object was changed above, so its alignments and paddings are
                // put back here. Each padding shifts back one place, and the saved original left
                // value ends in PaddingLeft.
                option.HorizontalAlignment = horizontalAlignment;
                option.VerticalAlignment = verticalAlignment;
                paddingLeft = option.PaddingBottom;
                option.PaddingBottom = option.PaddingRight;
                option.PaddingRight = option.PaddingTop;
                option.PaddingTop = option.PaddingLeft;
                option.PaddingLeft = paddingLeft;
                return;
            }
            
            DrawTextH(text, x, y, w, h, option);
        }

        /// <summary>
        /// Forwards to DrawText with the same box and option.
        /// </summary>
        public void DrawTextEqualinterval(string text, int pointX, int pointY, int width, int height, int format, object textOption)
        {
            DrawText(text, pointX, pointY, width, height, textOption);
        }
        /// <summary>
        /// Measures where the text would appear inside an available area, without drawing it. It
        /// returns a Tuple of x, y, width and height clipped to that area. It returns null when
        /// there is no font size, text, option or area, when the layout has no extent, or when the
        /// text lies wholly outside. Unlike DrawText, it first turns escaped sequences into real
        /// characters.
        /// </summary>
        public object GetTextRenderLocation(string text, BRASANOIntf.ITextLayout option, int availableWidth, int availableHeight)
        {
            if (fontSize <= 0) return null;
            if (string.IsNullOrEmpty(text)) return null;
            if (option == null) return null;
            if (availableWidth <= 0 || availableHeight <= 0) return null;

            // replace escape characters with the actual ones needed
            text = text.Replace("\\\\", "\\");
            text = text.Replace("\\n", "\n");
            text = text.Replace("\\t", "              ");
            text = text.Replace("\\'", "'").Replace("\\\"", "\"");

            // Wrapping runs along the line direction, so vertical text wraps against the available
            // height.
            int fitLogicalAvailableWidth = option.Direction == 0
                ? availableWidth
                : availableHeight;

            var fontMetrics = new SGMDU.FontMetrics(typeface, fontSize);
            var data = SGM.DrawingUtilities.TextHelper.LayoutData(text, fontMetrics, option.LineSpacing, option.Wrap ? fitLogicalAvailableWidth : 0, option.Direction == 1, fontSize);
            IList<double> ws = data.Item2;

            // Direction 0 stacks lines downward, so the width is the widest line and the height is
            // the layout total. Other directions swap the two.
            var totalWidth = option.Direction == 0 ? ws.Max() : data.Item3;
            var totalHeight = option.Direction == 0 ? data.Item3 : ws.Max();

            if (totalWidth <= 0 || totalHeight <= 0)
                return null;

            Point pointLeftTop = new Point(0, 0);
            Point pointRightBottom = new Point(0, 0);

            // Worked example: area 100 by 50, text 80 by 20, right alignment without wrap and
            // PaddingRight 5 give X = -5 + 20 = 15 and a right edge of 95. Top alignment with
            // PaddingTop 3 gives Y = 3 and a bottom of 23.
            pointLeftTop.X = PaddingLeft(option) + AlignHorizontal(availableWidth, totalWidth, option);
            pointLeftTop.Y = PaddingTop(availableHeight, totalHeight, option);
            pointRightBottom.X = pointLeftTop.X + totalWidth;
            pointRightBottom.Y = pointLeftTop.Y + totalHeight;

            bool isOut = (pointLeftTop.X >= availableWidth) || (pointRightBottom.X <= 0) || pointLeftTop.Y >= availableHeight || pointRightBottom.Y <= 0;
            if (isOut)
                return null;

            // Partly visible text is clipped to the area: a left edge at -10 becomes 0, and the
            // returned width shrinks by 10.
            pointLeftTop.X = pointLeftTop.X > 0 ? pointLeftTop.X : 0;
            pointRightBottom.X = pointRightBottom.X <= availableWidth ? pointRightBottom.X : availableWidth;
            pointLeftTop.Y = pointLeftTop.Y > 0 ? pointLeftTop.Y : 0;
            pointRightBottom.Y = pointRightBottom.Y <= availableHeight ? pointRightBottom.Y : availableHeight;

            return new Tuple<double, double, double, double>(
                pointLeftTop.X,
                pointLeftTop.Y,
                pointRightBottom.X - pointLeftTop.X,
                pointRightBottom.Y - pointLeftTop.Y);
        }

        /// <summary>
        /// Pops the latest push on the context, whether a clip from SetNewClip or a transform from
        /// SetTransform or Translate. SavePainter records nothing, so one call undoes exactly one
        /// push.
        /// </summary>
        public void RestorePainter()
        {
            context.Pop();
        }

        public void SavePainter()
        {
            // no-op
        }

        /// <summary>
        /// Stores the foreground brush for fills. When the brush is a gradient, it is also kept for
        /// refitting in UpdateBySize.
        /// </summary>
        public void SetBrush(IBrush brush)
        {
            fillBrush.Brush = brush.ForeBrush;
            gradientBrush = brush as IGradientBrush;
        }

        /// <summary>
        /// Turns on fill-level drawing until ClearFillLevel is called. backColor's foreground brush
        /// paints the unfilled part, and the four values go to the helper, which derives the clip
        /// for the filled part.
        /// </summary>
        public void SetFillLevel(int horizontalFill, int horizontalPoint, int verticalFill, int verticalPoint, IBrush backColor)
        {
            useFillLevel = true;
            fillLevelBackground.Brush = backColor.ForeBrush;
            fillLevelHelper.SetFillLevel(horizontalFill, horizontalPoint, verticalFill, verticalPoint);
        }

        /// <summary>
        /// Enables the minimum and maximum mode used by DrawConvexPolygon. Other shapes still clip
        /// by their own box.
        /// </summary>
        public void SetFillPositonMinMax(double dbMinX, double dbMaxX, double dbMinY, double dbMaxY)
        {
            useFillPosition = true;
            fillLevelHelper.SetFillPositonMinMax(dbMinX, dbMaxX, dbMinY, dbMaxY);
        }
        /// <summary>
        /// Negative sizes are clamped to 0 rather than flipped. A negative width therefore gives an
        /// empty clip that hides later drawing until RestorePainter pops it.
        /// </summary>
        public void SetNewClip(int pointX, int pointY, int width, int height, int mode = 1/*CLIP.SET*/)
        {
            if (width < 0) width = 0;
            if (height < 0) height = 0;
            context.PushClip(new RectangleGeometry(new Rect(pointX, pointY, width, height)));
        }

        /// <summary>
        /// Rebuilds the stroke state from scratch. Thickness is clamped to 1..100, so 0 becomes 1
        /// and 250 becomes 100. Old pens and arrows are dropped, and a stroke pen is made only when
        /// the brush has both a foreground brush and a foreground pattern. A non-solid pattern adds
        /// a background pen in the brush's background colour with BackPattern.
        /// </summary>
        public void SetPen(IBrush brush,
            int thickness, IPropertyCollectionCore arrowStyle = null,
            int capStyle = 2/*CAP.BUTT*/, int penLineJoin = 0/*PEN.DEFAULT*/)
        {
            if (thickness < 1) thickness = 1;
            if (thickness > 100) thickness = 100;
            strokePen = null;
            backPen = null;
            gradientStrokePen = null;
            if (brush.ForeBrush != null && brush.ForePattern != null)
            {
                // For a DrawingBrush built as a DrawingGroup, the brush of its second child
                // drawing is taken for the stroke, when that child is a GeometryDrawing.
                System.Windows.Media.Brush backBrush = brush.ForeBrush;
                var fore = brush.ForeBrush as DrawingBrush;
                if (fore != null)
                {
                    var g = fore.Drawing as DrawingGroup;
                    if (g != null)
                    {
                        var gd = (g.Children[1] as GeometryDrawing);
                        if (gd != null)
                        {
                            backBrush = gd.Brush as SolidColorBrush;
                        }
                    }
                }
                strokePen = new Pen(backBrush, thickness);
                strokePen.LineJoin = LineJoin(penLineJoin);
                strokePen.DashStyle = brush.ForePattern;
                strokePen.MiterLimit = 5;
                gradientStrokePen = brush as IGradientBrush;
            }
            // This must run after strokePen is built, because IsStrokePattern reads its dash
            // style. A solid or missing pattern leaves backPen null.
            if (IsStrokePattern())
            {
                // Here the first child drawing of the background DrawingBrush supplies the colour.
                System.Windows.Media.Brush foreBrush = brush.BackBrush;
                var back = brush.BackBrush as DrawingBrush;
                if (back != null)
                {
                    var g = back.Drawing as DrawingGroup;
                    if (g != null)
                    {
                        var gd = (g.Children[0] as GeometryDrawing);
                        if (gd != null)
                        {
                            foreBrush = gd.Brush as SolidColorBrush;
                        }
                    }
                }
                backPen = new Pen(foreBrush, thickness);
                backPen.LineJoin = LineJoin(penLineJoin);
                backPen.DashStyle = brush.BackPattern;
                backPen.MiterLimit = 5;
            }

            // Caps are set only after both pens exist, so the ends and dashes match on the two
            // passes.
            SetStrokePenCap(capStyle);

            // Arrow codes are reset before reading, so arrows from a previous pen do not carry
            // over.
            startArrow = 0;
            endArrow = 0;
            if (arrowStyle != null) {
                if (arrowStyle["StartStyle"] != null)
                {
                    startArrow = (int)arrowStyle["StartStyle"];
                }
                if (arrowStyle["EndStyle"] != null)
                {
                    endArrow = (int)arrowStyle["EndStyle"];
                }
            }
        }

        /// <summary>
        /// Builds a butt-capped pen without arrows, then replaces its dash style with the
        /// space-separated numbers in dashPattern, read with the invariant culture. WPF scales
        /// these lengths by the pen thickness: "4 2" on a pen 3 wide gives dashes 12 long and gaps
        /// 6 long. Any token that fails to parse leaves the pen solid, including the empty token
        /// that a double space produces.
        /// </summary>
        public void SetPenBT(IBrush color, int width, string dashPattern)
        {
            SetPen(color, width, null, 2/*CAP.BUTT*/, 0/*PEN.DEFAULT*/);
            if (strokePen != null && !string.IsNullOrEmpty(dashPattern))
            {
                strokePen.DashStyle = new DashStyle();
                var ps = dashPattern.Split(' ');
                try
                {
                    foreach (var param in ps)
                    {
                        strokePen.DashStyle.Dashes.Add(double.Parse(param, CultureInfo.InvariantCulture));
                    }
                }
                catch
                {
                    strokePen.DashStyle = null;
                }
            }
        }

        /// <summary>
        /// The off-diagonal terms are negated before the matrix is pushed, which reverses the
        /// turning sense of a rotation: (cos t, sin t, -sin t, cos t) becomes a rotation by -t.
        /// </summary>
        public void SetTransform(float m11, float m12, float m21, float m22, float offsetX, float offsetY)
        {
            context.PushTransform(new MatrixTransform(m11, -m12, -m21, m22, offsetX, offsetY));
		}

        /// <summary>
        /// Pushes the WPF Transform behind an ITransform. For any other object, or an
        /// implementation that is not a Transform, nothing is pushed onto the context.
        /// </summary>
        public void SetTransform(object matrix, bool combine = false)
        {
            var matrixObject = matrix as BRASANOIntf.ITransform;
            if (matrixObject == null)
            {
                return;
            }
            var transform = matrixObject.GetImplementation() as Transform;
            if(transform == null)
            {
                return;
            }
            context.PushTransform(transform);
        }

        /// <summary>
        /// Pushes a translation that stays in place until RestorePainter pops it.
        /// </summary>
        public void Translate(double deltaX, double deltaY)
        {
            context.PushTransform(new TranslateTransform(deltaX, deltaY));
        }

        #endregion

        #region private methods
        /// <summary>
        /// True only for a stored gradient brush whose IsGradient flag is set.
        /// </summary>
        private bool HasGradientBrush()
        {
            return gradientBrush != null && gradientBrush is IGradientBrush && gradientBrush.IsGradient;
        }
        /// <summary>
        /// Arrow codes 1 to 4 are markers; 0 and any other value draw plain ends.
        /// </summary>
        private static bool HasMarker(int style) => style == /*LINE.ARROW*/1 || style == /*LINE.ARROW_TWO*/2
                                                 || style == /*LINE.ARROW_LEFT*/3 || style == /*LINE.ARROW_RIGHT*/4;
        /// <summary>
        /// Markers also need a stroke pen, because the arrow geometry is built from it.
        /// </summary>
        private bool HasMarker() => strokePen != null && (HasMarker(startArrow) || HasMarker(endArrow));
        private bool HasStrokeGradient()
        {
            return gradientStrokePen != null && gradientStrokePen is IGradientBrush && gradientStrokePen.IsGradient;
        }
        /// <summary>
        /// A stroke counts as dashed when its dash style is anything other than WPF's shared Solid
        /// instance. Only the reference is compared, so the new DashStyle made by SetPenBT counts
        /// as dashed.
        /// </summary>
        private bool IsStrokePattern() => strokePen != null && strokePen.DashStyle != null && strokePen.DashStyle != DashStyles.Solid;

        /// <summary>
        /// Codes 0, 1 and 2 give square, round and flat caps on the line ends and dashes of each
        /// existing pen. Any other code leaves the caps as the new pens were created.
        /// </summary>
        private void SetStrokePenCap(int cap)
        {
            if (strokePen != null)
            {
                switch (cap)
                {
                    case 0/*CAP.SQUARE*/:
                        strokePen.StartLineCap = PenLineCap.Square;
                        strokePen.EndLineCap = PenLineCap.Square;
                        strokePen.DashCap = PenLineCap.Square;
                        break;
                    case 1/*CAP.ROUND*/:
                        strokePen.StartLineCap = PenLineCap.Round;
                        strokePen.EndLineCap = PenLineCap.Round;
                        strokePen.DashCap = PenLineCap.Round;
                        break;
                    case 2/*CAP.BUTT*/:
                        strokePen.StartLineCap = PenLineCap.Flat;
                        strokePen.EndLineCap = PenLineCap.Flat;
                        strokePen.DashCap = PenLineCap.Flat;
                        break;
                }
            }
            if (backPen != null)
            {
                switch (cap)
                {
                    case 0/*CAP.SQUARE*/:
                        backPen.StartLineCap = PenLineCap.Square;
                        backPen.EndLineCap = PenLineCap.Square;
                        backPen.DashCap = PenLineCap.Square;
                        break;
                    case 1/*CAP.ROUND*/:
                        backPen.StartLineCap = PenLineCap.Round;
                        backPen.EndLineCap = PenLineCap.Round;
                        backPen.DashCap = PenLineCap.Round;
                        break;
                    case 2/*CAP.BUTT*/:
                        backPen.StartLineCap = PenLineCap.Flat;
                        backPen.EndLineCap = PenLineCap.Flat;
                        backPen.DashCap = PenLineCap.Flat;
                        break;
                }
            }
        }

        /// <summary>
        /// Called before drawing so that gradient brushes span the shape being drawn. Each gradient
        /// is refitted to the box, and its recomputed ForeBrush is copied back into the fill holder
        /// or the stroke pen. Solid brushes are left untouched.
        /// </summary>
        private void UpdateBySize(int x, int y, int w, int h, bool isLogical = true)
        {
            if (HasGradientBrush())
            {
                gradientBrush.UpdateBySize(x, y, w, h, isLogical);
                fillBrush.Brush = gradientBrush.ForeBrush;
            }
            if (HasStrokeGradient())
            {
                gradientStrokePen.UpdateBySize(x, y, w, h, isLogical);
                // HasStrokeGradient implies that strokePen exists, since SetPen assigns both in
                // the same block and clears both together.
                strokePen.Brush = gradientStrokePen.ForeBrush;
            }
        }

        #region DrawImageShared

        /// <summary>
        /// Round-trips the bitmap through PNG bytes in memory. OnLoad makes EndInit read the whole
        /// stream, so the stream can be disposed when the method returns. Freeze makes the image
        /// read-only and usable from other threads.
        /// </summary>
        BitmapImage ConvertBitmapToBitmapImage(Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                memory.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();

                return bitmapImage;
            }
        }

        #endregion

        #region DrawLine

        /// <summary>
        /// Maps the integer onto WPF PenLineJoin when it names a defined member: 0 is miter, 1 is
        /// bevel and 2 is round. Any other value, such as 7, falls back to Miter.
        /// </summary>
        static PenLineJoin LineJoin(int penLineJoin)
        {
            if (Enum.IsDefined(typeof(PenLineJoin), penLineJoin))
            {
                return (PenLineJoin)penLineJoin;
            }
            return PenLineJoin.Miter;
        }

        #endregion

        #region FillLevel

        /// <summary>
        /// Draws three layers: the whole geometry in the level background brush, then the fill
        /// brush clipped to clipArea, then the outline with strokePen. The clip is popped before
        /// the outline, so the full border shows at any level.
        /// </summary>
        private void DrawFillLevelGeometry(int x, int y, int w, int h, Geometry geometry, Rect clipArea)
        {
            context.DrawGeometry(fillLevelBackground.Brush, backPen, geometry);
            context.PushClip(new RectangleGeometry(clipArea));
            context.DrawGeometry(fillBrush.Brush, backPen, geometry);
            context.Pop();
            context.DrawGeometry(null, strokePen, geometry);
        }

        #endregion

        #region DrawPath

        /// <summary>
        /// Draws the path translated by (x, y). An empty path returns before the push, so the Pop
        /// at the end stays matched. With arrow markers, the path is drawn as a filled outline
        /// built from the stroke pen. Otherwise it is filled and stroked as it stands.
        /// </summary>
        private void DrawPathInternal(BRASANOIntf.IPath path, int x, int y)
        {
            if (!path.Path.Figures.Any()) return;
            context.PushTransform(new TranslateTransform(x, y));
            if (HasMarker())
            {
                // If the transformed geometry is null, nothing is drawn, but the translation is
                // still popped below.
                var pathAdjustedTop = SGM.DrawingUtilities.GeometryHelper.TransformedGeometry(path.Path);
                if (pathAdjustedTop != null){
                    var geometry = SGM.DrawingUtilities.GeometryHelper.CreatePathGeometry(pathAdjustedTop, startArrow, endArrow, strokePen);
                    // Render bounds include the pen, so the gradient also covers the arrow heads.
                    var bounds = geometry.GetRenderBounds(strokePen);
                    UpdateBySize((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
                    if (IsStrokePattern())
                    {
                        var bgGeometry = SGM.DrawingUtilities.GeometryHelper.AdjustedGeometry(pathAdjustedTop, startArrow, endArrow, backPen);
                        context.DrawGeometry(null, backPen, bgGeometry);
                        context.DrawGeometry(strokePen.Brush, null, geometry);
                    }
                    else
                    {
                        context.DrawGeometry(strokePen.Brush, null, geometry);
                    }
                }
            }else {
                // Control-point bounds are rounded half up by adding 0.5 before truncation: X 10.6
                // becomes 11 and width 3.4 becomes 3.
                var bounds = path.Path.ControlPointRect();
                double x1 = bounds.X + 0.5;
                double y1 = bounds.Y + 0.5;
                double w = bounds.Width + 0.5;
                double h = bounds.Height + 0.5;
                UpdateBySize((int)x1, (int)y1, (int)w, (int)h);
                if (useFillLevel)
                {
                    // The fill clip starts at (0, 0) in the translated space, not at the origin of
                    // the path's bounds.
                    Rect fillArea = fillLevelHelper.ClipRect(0, 0, bounds.Width, bounds.Height);
                    DrawFillLevelGeometry(x, y, (int)bounds.Width, (int)bounds.Height, path.Path, fillArea);
                }
                else if (IsStrokePattern())
                {
                    context.DrawGeometry(fillBrush.Brush, backPen, path.Path);
                    context.DrawGeometry(null, strokePen, path.Path);
                }
                else {
                    context.DrawGeometry(fillBrush.Brush, strokePen, path.Path);
                }
            }
            context.Pop();
        }

        #endregion

        #region DrawText
        /// <summary>
        /// Rich text takes the same horizontal layout as plain text; no markup is interpreted here.
        /// </summary>
        private void DrawDocument(string text, int x, int y, int width, int height, BRASANOIntf.ITextLayout textOption)
        {
            DrawTextH(text, x, y, width, height, textOption);
        }
        /// <summary>
        /// Draws one run with the stroke pen's brush. When shadow is on, a shadow copy offset by
        /// two units is drawn first. Upright glyphs in vertical text sit in a frame turned back a
        /// quarter turn, so the X offset is negated and the shadow falls in the same screen
        /// direction as for the turned characters around them.
        /// </summary>
        private void DrawText(string text, BRASANOIntf.ITextLayout option, Point p, bool isUpright = false)
        {
            if (this.shadow)
            {
                var shadowFt = FormattedText(text, ShadowBrush(this.strokePen?.Brush, this.shadowColor), option, isUpright);
                this.context.DrawText(shadowFt, isUpright ? new Point(p.X - 2, p.Y + 2) : new Point(p.X + 2, p.Y + 2));
            }
            var ft = FormattedText(text, this.strokePen?.Brush, option, isUpright);
            this.context.DrawText(ft, p);
        }
        /// <summary>
        /// Lays the text out into lines and draws each line inside a clip of the box, translated to
        /// (x, y). Lines start below the font's leading and step down by option.LineSpacing plus
        /// the font's line spacing. Each line is shifted by its alignment offset within the padded
        /// width, and underlines are drawn before the glyphs.
        /// </summary>
        private void DrawTextH(string text, int x, int y, int w, int h, BRASANOIntf.ITextLayout option)
        {
            double paddingWidth = PaddingWidth(w, option);
            double paddingHeight = PaddingHeight(h, option);
            // With wrapping, the side paddings can use up the whole width; then nothing is drawn.
            if (paddingWidth <= 0 || paddingHeight <= 0) return;
            var fontMetrics = new SGMDU.FontMetrics(this.typeface, this.fontSize);
            var layout = SGM.DrawingUtilities.TextHelper.LayoutData(text, fontMetrics, option.LineSpacing, option.Wrap ? paddingWidth : 0, option.Direction == 1, this.fontSize);
            IList<string> lines = layout.Item1;
            IList<double> widths = layout.Item2;
            double height = layout.Item3;
            if (height <= 0) return;
            double paddingLeft = PaddingLeft(option);
            double paddingTop = PaddingTop(paddingHeight, height, option);
            this.context.PushTransform(new TranslateTransform(x, y));
            this.context.PushClip(new RectangleGeometry(new Rect(0, 0, w, h)));
            double top = fontMetrics.Leading();
            double underlineTop = UnderlineTop(fontMetrics.UnderlineThickness());
            for (int i = 0; i < lines.Count; i++)
            {
                double d = AlignHorizontal(paddingWidth, widths[i], option);

                if (this.underline)
                {
                    double x1 = paddingLeft + d;
                    double y1 = paddingTop + top + fontMetrics.Ascent() + fontMetrics.UnderlinePos() + underlineTop;
                    double x2 = x1 + widths[i];
                    double y2 = y1;
                    DrawUnderline(x1, y1, x2, y2, fontMetrics, option);
                }

                DrawText(lines[i], option, new Point(paddingLeft + d, paddingTop + top));

                top += option.LineSpacing + fontMetrics.LineSpacing();
            }

            // Pops the clip and then the translation, in reverse order of pushing.
            this.context.Pop();
            this.context.Pop();
        }

        /// <summary>
        /// Here w is the original box height and h its width, as swapped by DrawText. Rotating 90
        /// degrees and then translating by (x + h, y) maps local (u, v) to (x + h - v, y + u). For
        /// a box at (10, 20) with width 30, local (0, 0) lands at (40, 20), so lines run down the
        /// box and stack from the right edge leftward.
        /// </summary>
        private void DrawTextV(string text, int x, int y, int w, int h, BRASANOIntf.ITextLayout option)
        {
            double paddingWidth = PaddingWidth(w, option);
            double paddingHeight = PaddingHeight(h, option);
            if (paddingWidth <= 0 || paddingHeight <= 0) return;
            var fontMetrics = new SGMDU.FontMetrics(this.typeface, fontSize);
            var layout = SGM.DrawingUtilities.TextHelper.LayoutData(text, fontMetrics, option.LineSpacing, option.Wrap ? paddingWidth : 0, option.Direction == 1, fontSize);
            IList<string> lines = layout.Item1;
            IList<double> widths = layout.Item2;
            double height = layout.Item3;
            if (height <= 0) return;
            double paddingLeft = PaddingLeft(option);
            double paddingTop = PaddingTop(paddingHeight, height, option);
            this.context.PushTransform(new TransformGroup
            { Children = new TransformCollection { new RotateTransform(90), new TranslateTransform(x + h, y) } });
            this.context.PushClip(new RectangleGeometry(new Rect(0, 0, w, h)));
            double top = fontMetrics.Leading();
            double underlineTop = UnderlineTop(fontMetrics.UnderlineThickness());
            for (int i = 0; i < lines.Count; i++)
            {
                double d = AlignHorizontal(paddingWidth, widths[i], option);

                if (underline)
                {
                    double x1 = paddingLeft + d;
                    double y1 = paddingTop + top + fontMetrics.Ascent() - fontMetrics.OverlinePos() + underlineTop;
                    double x2 = x1 + widths[i];
                    double y2 = y1;
                    DrawUnderline(x1, y1, x2, y2, fontMetrics, option);
                }

                double length = 0;
                // Each character is placed separately along the line. Upright characters advance
                // by the font height, others by their own width, and currentStart is where the
                // character begins.
                foreach (var c in lines[i])
                {
                    bool isUpright = SGMDU.TextHelper.IsUprightInVertical(c, typeface);
                    double dy = isUpright? fontMetrics.Height() : fontMetrics.Width(c);
                    length += dy;
                    double currentStart = length - dy;
                    // Upright characters are turned back a quarter turn so they stand upright on
                    // screen, and they are moved down by one font height to stay in their cell.
                    // FormattedText draws italic upright characters in a normal face, so this
                    // shear and shift supply their slant instead.
                    if (isUpright)
                    {
                        var transforms = new TransformCollection();
                        if (typeface.Style == FontStyles.Italic)
                        {
                            transforms.Add(new RotateTransform(-90));
                            transforms.Add(new MatrixTransform(1, 0, -0.364, 1, 0, 0));
                            transforms.Add(new MatrixTransform(1, 0, 0, 1, -fontMetrics.Height() * 0.182, 0));
                            transforms.Add(new TranslateTransform(paddingLeft + currentStart + d, paddingTop + top + fontMetrics.Height()));
                        }
                        else
                        {
                            transforms.Add(new RotateTransform(-90));
                            transforms.Add(new TranslateTransform(paddingLeft + currentStart + d, paddingTop + top + fontMetrics.Height()));
                        }
                        context.PushTransform(new TransformGroup { Children = transforms });
                    }
                    else
                    {
                        context.PushTransform(new TranslateTransform(paddingLeft + currentStart + d, paddingTop + top));
                    }
                    DrawText(c.ToString(), option, new Point(0, 0), isUpright);
                    // Each character's transform is popped right after drawing, so the next
                    // character starts from the line frame.
                    context.Pop();
                }
                top += option.LineSpacing + fontMetrics.LineSpacing();
            }

            this.context.Pop();
            this.context.Pop();
        }

        /// <summary>
        /// Returns the offset of a line within the available width. For width 100 and a line of 60,
        /// right gives 40, centre gives 20, and left or an unknown code gives 0. A line wider than
        /// the box gets a negative offset.
        /// </summary>
        private static double AlignHorizontal(double widthOfBounds, double widthOfLine, BRASANOIntf.ITextLayout option)
        {
            double result = 0;
            switch (option.HorizontalAlignment)
            {
                case 2/*HORIZONTAL.RIGHT*/:
                    result = widthOfBounds - widthOfLine;
                    break;
                case 4/*HORIZONTAL.CENTER*/:
                    result = (widthOfBounds - widthOfLine) / 2;
                    break;
                case 1/*HORIZONTAL.LEFT*/:
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// Returns the height unchanged; vertical paddings are applied in PaddingTop instead.
        /// </summary>
        private static double PaddingHeight(double height, BRASANOIntf.ITextLayout option)
        {
            return height;
        }
        /// <summary>
        /// Start offset added before alignment. Right alignment without wrap moves text left by
        /// PaddingRight, because the unwrapped width still includes both paddings. Centred text
        /// without wrap is shifted by half the padding difference, so left 10 and right 4 give 3.
        /// With wrap, the left padding is used, because PaddingWidth has already removed both
        /// paddings.
        /// </summary>
        private static double PaddingLeft(BRASANOIntf.ITextLayout option)
        {
            switch (option.HorizontalAlignment)
            {
                case 2/*HORIZONTAL.RIGHT*/:
                    return option.Wrap ? option.PaddingLeft : -option.PaddingRight;
                case 1/*HORIZONTAL.LEFT*/:
                    return option.PaddingLeft;
                case 4/*HORIZONTAL.CENTER*/:
                default:
                    return !option.Wrap ? (option.PaddingLeft - option.PaddingRight) / 2 : option.PaddingLeft;
            }
        }
        /// <summary>
        /// Top offset of the text block. Top alignment uses PaddingTop, and bottom alignment places
        /// the block PaddingBottom above the bottom edge. Centre alignment splits the leftover
        /// space and the padding difference. For height 50, block 20, top padding 6 and bottom
        /// padding 2, centre gives 15 + 2 = 17 and bottom gives 28.
        /// </summary>
        private static double PaddingTop(double height, double boundingHeight, BRASANOIntf.ITextLayout option)
        {
            switch (option.VerticalAlignment)
            {
                case 64/*VERTICAL.BOTTOM*/:
                    return height - boundingHeight - option.PaddingBottom;
                case 32/*VERTICAL.TOP*/:
                    return option.PaddingTop;
                case 128/*VERTICAL.CENTER*/:
                default:
                    return (height - boundingHeight) / 2 + (option.PaddingTop - option.PaddingBottom) / 2;
            }
        }
        /// <summary>
        /// Only wrapped text loses the side paddings: width 200 with paddings 10 and 15 leaves 175,
        /// while unwrapped text keeps 200.
        /// </summary>
        private static double PaddingWidth(double width, BRASANOIntf.ITextLayout option)
        {
            if (option.Wrap)
            {
                width -= option.PaddingRight + option.PaddingLeft;
            }
            return width;
        }
        /// <summary>
        /// The shadow colour comes from the shadow brush when it is solid; otherwise the shadow is
        /// transparent. Packing the channels into an integer and reading bytes 3 to 0 back gives
        /// the same A, R, G and B on a little-endian machine. When the text brush is also solid,
        /// its alpha scales the shadow's alpha: 200 times 128 divided by 255 gives 100 in integer
        /// arithmetic.
        /// </summary>
        private static System.Windows.Media.Brush ShadowBrush(System.Windows.Media.Brush brush, IBrush shadowBrush)
        {
            var sBrush = shadowBrush.ForeBrush as SolidColorBrush;
            if (sBrush == null)
            {
                return Brushes.Transparent;
            }
            var bytes = BitConverter.GetBytes((ulong)(sBrush.Color.A << 24 | sBrush.Color.R << 16 | sBrush.Color.G << 8 | sBrush.Color.B));
            var shadowTrans = System.Windows.Media.Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);

            var solidBrush = brush as SolidColorBrush;
            if (solidBrush == null)
            {
                return new SolidColorBrush(shadowTrans);
            }
            else
            {
                return new SolidColorBrush(new System.Windows.Media.Color { A = (byte)(shadowTrans.A * solidBrush.Color.A / 255), R = shadowTrans.R, G = shadowTrans.G, B = shadowTrans.B });
            }
        }
        /// <summary>
        /// Extra downward offset for the underline, equal to a third of the thickness plus a half,
        /// rounded up: thickness 1 gives 1 and thickness 3 gives 2.
        /// </summary>
        private static double UnderlineTop(double thickness) => Math.Ceiling((thickness * 2 + 3) / 6);

        /// <summary>
        /// The shadow line uses the font's underline thickness and the two-unit shadow offset. The
        /// main line is drawn with the stroke pen and so takes the pen's thickness.
        /// </summary>
        private void DrawUnderline(double x1, double y1, double x2, double y2, SGMDU.FontMetrics fontMetrics, BRASANOIntf.ITextLayout option)
        {
            if (this.shadow)
            {
                this.context.DrawLine(new Pen(ShadowBrush(this.strokePen?.Brush, this.shadowColor), fontMetrics.UnderlineThickness()), new Point(x1 + 2, y1 + 2), new Point(x2 + 2, y2 + 2));
            }
            this.context.DrawLine(this.strokePen, new Point(x1, y1), new Point(x2, y2));
        }

        /// <summary>
        /// Builds the text with the current culture, left-to-right flow and ideal formatting.
        /// Upright characters of vertical italic text get a normal style, because DrawTextV slants
        /// them with its own shear.
        /// </summary>
        private System.Windows.Media.FormattedText FormattedText(string text, System.Windows.Media.Brush brush, BRASANOIntf.ITextLayout option, bool isUpright)
        {
            var ft = new System.Windows.Media.FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, brush, null, TextFormattingMode.Ideal);
            if (option.Direction == 1 /*VERTICAL*/ && typeface.Style == FontStyles.Italic && isUpright)
            {
                ft.SetFontStyle(FontStyles.Normal);
            }
            return ft;
        }
        #endregion

        #region SetFont
        /// <summary>
        /// Family used when the font object supplies none.
        /// </summary>
        private const string defaultFontFamily = "AR Verdure Sans ISO-1(TT)";
        /// <summary>
        /// Clamped to 6..512 by SetFont. It stays 0 before the first SetFont, which makes every
        /// public text method return early.
        /// </summary>
        private int fontSize;
        /// <summary>
        /// When set, each text run and underline is drawn twice, first in the shadow colour offset
        /// by two units.
        /// </summary>
        private bool shadow;
        private IBrush shadowColor;
        private Typeface typeface;
        private bool underline;
        /// <summary>
        /// Rebuilds the typeface from the font's italic flag, bold flag and family, and copies its
        /// underline, shadow settings and size. Anything that is not an IFont leaves the current
        /// font unchanged. Sizes are clamped, so 4 becomes 6 and 600 becomes 512.
        /// </summary>
        public void SetFont(object font)
        {
            var fontIntf = font as BRASANOIntf.IFont;
            if (fontIntf == null)
            {
                return;
            }
            FontStyle fs = FontStyles.Normal;
            FontWeight fw = FontWeights.Normal;
            if (fontIntf.Italic)
            {
                fs = FontStyles.Italic;
            }
            if (fontIntf.Bold)
            {
                fw = FontWeights.Bold;
            }
            fontIntf.SetType(fontIntf.Type, fontIntf.Vertical);
            var ff = fontIntf.FontFamily;
            typeface = new Typeface(ff ?? new System.Windows.Media.FontFamily(defaultFontFamily), fs, fw, FontStretches.Normal);
            underline = fontIntf.Underline;
            if (fontIntf.Size < 6)
            {
                fontSize = 6;
            }
            else if (fontIntf.Size > 512)
            {
                fontSize = 512;
            }
            else
            {
                fontSize = fontIntf.Size;
            }
            shadow = fontIntf.Shadow;
            shadowColor = fontIntf.ShadowColor;
        }
        #endregion
        #endregion
    }
}
