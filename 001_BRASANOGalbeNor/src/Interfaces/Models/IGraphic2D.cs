/*
 * Contract for a 2D painter whose methods split into state setters (pen, brush, font, clip,
 * transform, fill level) and draw calls taking integer positions and sizes, with SavePainter and
 * RestorePainter as a pair.
 */
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;

namespace BRASANO.GalbeNor.Interfaces.Models
{
    public interface IGraphic2D
    {
        void ClearFillLevel();
        void DrawArc(int pointX, int pointY, int width, int height, int startAngle, int endAngle);
        void DrawArch(int pointX, int pointY, int width, int height, int insideRadius, int startAngle, int endAngle);
        /// <summary>
        /// Points, paths, images, fonts, text options and matrices are typed object, so the
        /// compiler cannot check that callers pass the concrete type an implementation expects.
        /// </summary>
        void DrawConvexPolygon(int pointX, int pointY, int width, int height, object points, int count, bool zeroRadius = false);
        void DrawCosmeticPath(object path, int pointX, int pointY);
        void DrawDoughnut(int pointX, int pointY, int width, int height, int insideRadius);
        void DrawEllipse(int pointX, int pointY, int width, int height);
        void DrawImage(object image, int pointX, int pointY, int width, int height, bool disableTransform, bool smooth = true);
        /// <summary>
        /// Unlike DrawImage, smooth has no default here, and proportionalMode defaults to 1.
        /// </summary>
        void DrawImageShared(IImage data, int pointX, int pointY, int width, int height, bool disableTransform, bool smooth, int proportionalMode = 1);
        void DrawLine(int pointX1, int pointY1, int pointX2, int pointY2);
        void DrawPath(object path, int pointX, int pointY);
        void DrawPath(object path, int pointX, int pointY, int width, int height);
        void DrawPie(int pointX, int pointY, int width, int height, int startAngle, int endAngle);
        /// <summary>
        /// Takes four separate corner values; cornerType defaults to 1.
        /// </summary>
        void DrawRectangle(int pointX, int pointY, int width, int height, int cornerLeft, int cornerTop, int cornerRight, int cornerBottom, int cornerType = 1);
        void DrawText(string text, int pointX, int pointY, int width, int height, object textOption);
        void DrawTextEqualinterval(string text, int pointX, int pointY, int width, int height, int format, object textOption);
        void RestorePainter();
        void SavePainter();
        void SetBrush(IBrush brush);
        /// <summary>
        /// ClearFillLevel is the counterpart of this setter; the min and max setter below takes
        /// doubles, not ints.
        /// </summary>
        void SetFillLevel(int horizontalFill, int horizontalPoint, int verticalFill, int verticalPoint, IBrush backColor);
        void SetFillPositonMinMax(double dbMinX, double dbMaxX, double dbMinY, double dbMaxY);
        void SetFont(object font);
        /// <summary>
        /// The clip mode defaults to 1.
        /// </summary>
        void SetNewClip(int pointX, int pointY, int width, int height,
            int mode = 1);
        /// <summary>
        /// arrowStyle defaults to null, capStyle to 0x02 and penLineJoin to 0.
        /// </summary>
        void SetPen(IBrush brush, int thickness,
            IPropertyCollectionCore arrowStyle = null, int capStyle = 0x02, int penLineJoin = 0);
        void SetPenBT(IBrush color, int width, string dashPattern);
        /// <summary>
        /// combine defaults to false; the float overload takes the six entries of a 2D affine
        /// matrix directly.
        /// </summary>
        void SetTransform(object matrix, bool combine = false);
        void SetTransform(float m11, float m12, float m21, float m22, float offsetX, float offsetY);
        void Translate(double deltaX, double deltaY);
    }
}
