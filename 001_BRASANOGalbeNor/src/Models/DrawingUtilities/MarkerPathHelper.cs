/*
 * Draws a small marker at each point of a path, taking the shape from an integer marker type and
 * the fill from whether that type is a solid or a hollow variant. Draw looks the shape up in
 * drawActions, skips points too far outside the w by h area, and draws a markerSize box around
 * each point that remains. Draw sets no brush or pen itself, so whatever SetBrush and SetPen last
 * put on the graphic decides how the shapes look.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASANO.GalbeNor.Interfaces.Models;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;

namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    internal static class MarkerPathHelper
    {
        internal static void Draw(IGraphic2D g2d, IPath path, int x, int y, int w, int h, int type)
        {
            var drawImp = DrawImpOf(type);
            // Elements are read lazily by index, from 0 to GetElementCount() - 1, while the
            // foreach below runs.
            var points = Enumerable.Select(Enumerable.Range(0, path.GetElementCount()), (i) => { return path.GetElementAt(i); });
            // A point is kept only if it lies strictly within _offset (4) of the area: with w =
            // 100, x = -3 and x = 103 pass, but -4 and 104 do not, so markers that overlap an edge
            // are still drawn.
            var visiblePoints = Enumerable.Where(points, (p) => { return IsVisible(p.X, p.Y, w, h, _offset); });

            foreach (var point in visiblePoints)
            {
                // Subtracting _offset places the point 4 units in from the left and top of the 7
                // by 7 box.
                drawImp(g2d, x + point.X - _offset, y + point.Y - _offset, markerSize, markerSize);
            }
        }

        internal static void SetBrush(IGraphic2D g2d, IBrush fill, IBrush noBrush, int type)
        {
            g2d.SetBrush(BrushOf(type, fill, noBrush));
        }

        internal static void SetPen(IGraphic2D g2d, IBrush border)
        {
            g2d.SetPen(border, 2, null, 2, 0);
        }

        /// <summary>
        /// Hollow variants and any unknown type get noBrush, and solid variants get fill; the shape
        /// is chosen separately through drawActions.
        /// </summary>
        private static IBrush BrushOf(int type, IBrush fill, IBrush noBrush)
        {
            switch (type)
            {
                case (int)Defines.Drawing.MarkerType.MarkerType_Ellipse:
                case (int)Defines.Drawing.MarkerType.MarkerType_Triangle:
                case (int)Defines.Drawing.MarkerType.MarkerType_Square:
                case (int)Defines.Drawing.MarkerType.Spade:
                case (int)Defines.Drawing.MarkerType.MarkerType_Cross: return noBrush;

                case (int)Defines.Drawing.MarkerType.SolidEllipse:
                case (int)Defines.Drawing.MarkerType.SolidTriangle:
                case (int)Defines.Drawing.MarkerType.SolidSquare:
                case (int)Defines.Drawing.MarkerType.SolidSpade:
                case (int)Defines.Drawing.MarkerType.SolidCross: return fill;
            }

            return noBrush;
        }

        private static void DrawCross(IGraphic2D g2d, int x, int y, int w, int h)
        {
            g2d.DrawLine(x, y, x + w, y + h);
            g2d.DrawLine(x, y + h, x + w, y);
        }

        private static void DrawEllipse(IGraphic2D g2d, int x, int y, int w, int h)
        {
            g2d.DrawEllipse(x, y, w, h);
        }

        /// <summary>
        /// A type missing from drawActions is drawn as a cross, which BrushOf also leaves unfilled.
        /// </summary>
        private static Action<IGraphic2D, int, int, int, int> DrawImpOf(int type)
        {
            if (drawActions.ContainsKey(type))
                return drawActions[type];
            else
                return DrawCross;
        }

        /// <summary>
        /// w and h are ignored here: the spade path has fixed coordinates and is only moved, not
        /// scaled.
        /// </summary>
        private static void DrawSpade(IGraphic2D g2d, int x, int y, int w, int h)
        {
            g2d.DrawPath(spade, x + spade.MoveDx, y + spade.MoveDy);
        }

        private static void DrawSquare(IGraphic2D g2d, int x, int y, int w, int h)
        {
            g2d.DrawRectangle(x, y, w, h, 0, 0, 0, 0, 1);
        }

        /// <summary>
        /// As with the spade, w and h are ignored and the fixed triangle path is only moved.
        /// </summary>
        private static void DrawTriangle(IGraphic2D g2d, int x, int y, int w, int h)
        {
            g2d.DrawPath(triangle, x + triangle.MoveDx, y + triangle.MoveDy);
        }

        private static bool IsVisible(int x, int y, int w, int h, int offset)
        {
            return x > -offset && x < w + offset && y > -offset && y < h + offset;
        }

        private static readonly int markerSize = 7;
        private static readonly int markerStrokeSize = 2;
        private static readonly IPath spade = new PathPrimitive(new int[] { 0, 3, 3, 6, 6, 3, 3, 0 }, "MLLLz", 1, 1);
        private static readonly IPath triangle = new PathPrimitive(new int[] { 0, 5, 3, 0, 6, 5 }, "MLLz", 1, 1);
        /// <summary>
        /// Integer division gives (7 + 2) / 2 = 4. Static fields initialise in declaration order,
        /// so this line must stay below markerSize and markerStrokeSize, or it would read them as
        /// 0.
        /// </summary>
        private static readonly int _offset = (markerSize + markerStrokeSize) / 2;

        /// <summary>
        /// Each shape's solid and hollow variants map to the same routine, so the only difference
        /// between them comes from BrushOf.
        /// </summary>
        private static readonly IDictionary<int, Action<IGraphic2D, int, int, int, int>> drawActions = new Dictionary<int, Action<IGraphic2D, int, int, int, int>>()
        {
            { (int)Defines.Drawing.MarkerType.SolidEllipse, DrawEllipse },
            { (int)Defines.Drawing.MarkerType.MarkerType_Ellipse, DrawEllipse },
            { (int)Defines.Drawing.MarkerType.SolidTriangle, DrawTriangle },
            { (int)Defines.Drawing.MarkerType.MarkerType_Triangle, DrawTriangle },
            { (int)Defines.Drawing.MarkerType.SolidSquare, DrawSquare },
            { (int)Defines.Drawing.MarkerType.MarkerType_Square, DrawSquare },
            { (int)Defines.Drawing.MarkerType.SolidSpade, DrawSpade },
            { (int)Defines.Drawing.MarkerType.Spade, DrawSpade },
            { (int)Defines.Drawing.MarkerType.SolidCross, DrawCross },
            { (int)Defines.Drawing.MarkerType.MarkerType_Cross, DrawCross }
        };
    }
}
