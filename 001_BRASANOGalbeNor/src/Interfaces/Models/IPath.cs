/*
 * Contract for a path built through MoveTo, LineTo, ArcTo and CubicTo calls in integer and
 * D-suffixed double forms, exposed as a WPF PathGeometry, with sizing, bounding and per-element
 * point access.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;

namespace BRASANO.GalbeNor.Interfaces.Models
{
    public interface IPath
    {
        int MoveDx { get; set; }
        int MoveDy { get; set; }
        PathGeometry Path { get; }

        /// <summary>
        /// Both System.Drawing and System.Windows are imported and each defines Point, so every
        /// Point here is written with its namespace to pick the type.
        /// </summary>
        System.Drawing.Point AdjustDifference(int width, int height, int offsetX, int offsetY);
        void AdjustSizeTo(int width, int height);
        /// <summary>
        /// A parameterless overload sits beside the width and height form.
        /// </summary>
        void AdjustSizeTo();
        void ArcMoveToD(double pointX, double pointY, double width, double height, double angle);
        void ArcTo(int pointX, int pointY, int width, int height, int startAngle, int sweepLength);
        void ArcToD(double pointX, double pointY, double width, double height, double startAngle, double sweepLength);
        void CloseSubpath();
        void CubicTo(int controlX1, int controlY1, int controlX2, int controlY2, int endX, int endY);
        Rect GetBoundingArea(int left, int top, int right, int bottom);
        System.Drawing.Point GetElementAt(int index);
        int GetElementCount();
        int GetFillRule();
        /// <summary>
        /// Returns System.Windows.Point values, while GetElementAt returns a System.Drawing.Point.
        /// </summary>
        IList<System.Windows.Point> GetPoints(int width, int height, bool isTransform);
        void LineTo(int pointX, int pointY);
        void LineToD(double pointX, double pointY);
        void LineToD(double pointX, double pointY, double width, double height, double angle);
        void MoveTo(int pointX, int pointY);
        void MoveToD(double pointX, double pointY);
        /// <summary>
        /// Both element setters take double coordinates; they differ only in the Int suffix.
        /// </summary>
        void SetElementPositionAt(int id, double pointX, double pointY);
        void SetElementPositionAtInt(int id, double pointX, double pointY);
        /// <summary>
        /// The fill rule is passed and returned as an int.
        /// </summary>
        void SetFillRule(int fillRule);
        void SetViewBox(int width, int height);
    }
}
