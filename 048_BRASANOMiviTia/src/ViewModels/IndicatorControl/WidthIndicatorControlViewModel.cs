/*
 * Places the width indicator along the edge chosen from the object's own rotation angle. It then
 * rotates that point about the rectangle's center by the ancestors' angle modulo 360.
 */
using System.Windows;
using System.Windows.Media;

using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.ViewModels.IndicatorControl
{
    public class WidthIndicatorControlViewModel : AbstractIndicatorControlViewModel
    {
        #region コンストラクタ

        public WidthIndicatorControlViewModel() : base()
        {
            propertyName = "Width";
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
            // From 45 up to 135 it goes above, near the left end; 135 to 225, above near the right
            // end; 225 to 315, below near the right end. All other angles put it below, near the
            // left end. Example: angle 0, a rect at (0, 0) sized 100 × 50 and scale 1 give (32,
            // 66) before rotation.
            if (45 <= angle && angle < 135)
            {
                return rotateTransform
                    .Transform(new Point(rect.X + 32, rect.Y - 16 * scale));
            }
            else if (135 <= angle && angle < 225)
            {
                return rotateTransform
                    .Transform(new Point(rect.X + rect.Width - 32, rect.Y - 16 * scale));
            }
            else if (225 <= angle && angle < 315)
            {
                return rotateTransform
                    .Transform(new Point(rect.X + rect.Width - 32, rect.Y + rect.Height + 16 * scale));
            }
            else
            {
                return rotateTransform
                    .Transform(new Point(rect.X + 32, rect.Y + rect.Height + 16 * scale));
            }
        }

        #endregion
    }
}
