/*
 * Places the height indicator beside an edge chosen from the object's own rotation angle. It then
 * rotates that point about the rectangle's center by the ancestors' angle modulo 360.
 */
using System.Windows;
using System.Windows.Media;

using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.ViewModels.IndicatorControl
{
    public class HeightIndicatorControlViewModel : AbstractIndicatorControlViewModel
    {
        #region コンストラクタ

        public HeightIndicatorControlViewModel() : base()
        {
            propertyName = "Height";
        }

        #endregion

        #region インスタンスメソッド

        public override Point GetControlPosition(Rect rect, double scale)
        {
            var rotateTransform = new RotateTransform();
            rotateTransform.Angle = ObjectHandleHelper.GetAncestriesRotationAngle(ObjectVM) % 360;

            var centerPoint = ObjectHandleHelper.GetCenterPoint(rect);
            rotateTransform.CenterX = centerPoint.X;
            rotateTransform.CenterY = centerPoint.Y;

            var angle = ObjectHandleHelper.GetRotationAngle(ObjectVM);
            // From 45 up to 135 it goes right of the bottom; 135 to 225, left of the bottom; 225
            // to 315, left of the top. All other angles, negatives included, put it right of the
            // top. Example: angle 90, a rect at (0, 0) sized 100 × 50 and scale 2 give (132, 26)
            // before rotation.
            if (45 <= angle && angle < 135)
            {
                return rotateTransform
                    .Transform(new Point(rect.X + rect.Width + 16 * scale, rect.Y + rect.Height - 24));
            }
            else if (135 <= angle && angle < 225)
            {
                return rotateTransform
                    .Transform(new Point(rect.X - 16 * scale, rect.Y + rect.Height - 24));
            }
            else if (225 <= angle && angle < 315)
            {
                return rotateTransform
                    .Transform(new Point(rect.X - 16 * scale, rect.Y + 24));
            }
            else
            {
                return rotateTransform
                    .Transform(new Point(rect.X + rect.Width + 16 * scale, rect.Y + 24));
            }
        }

        #endregion
    }
}
