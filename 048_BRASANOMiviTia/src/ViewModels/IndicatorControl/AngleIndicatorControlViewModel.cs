/*
 * Places the angle indicator 24 units above the middle of the top edge, then rotates that point
 * about the rectangle's center by the ancestors' angle modulo 360. With angle 0 and a rect at (10,
 * 20) sized 100 × 50, the result is (60, -4). The scale is not used.
 */
using System.Windows;
using System.Windows.Media;

using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.ViewModels.IndicatorControl
{
    public class AngleIndicatorControlViewModel : AbstractIndicatorControlViewModel
    {
        #region コンストラクタ

        public AngleIndicatorControlViewModel() : base()
        {
            propertyName = "Angle";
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

            return rotateTransform
                .Transform(new Point(rect.X + rect.Width / 2, rect.Y - 24));
        }

        #endregion
    }
}
