/*
 * Places the top-position indicator 24 units above the top-left corner, rotated about the
 * rectangle's center by the parent's accumulated angle. It is then moved 20 units right after
 * rotation, so it sits 40 units from the Left indicator.
 */
using System.Windows;
using System.Windows.Media;

using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.ViewModels.IndicatorControl
{
    public class TopIndicatorControlViewModel : AbstractIndicatorControlViewModel
    {
        #region コンストラクタ

        public TopIndicatorControlViewModel() : base()
        {
            propertyName = "Top";
        }

        #endregion

        #region インスタンスメソッド

        public override Point GetControlPosition(Rect rect, double scale)
        {
            var rotateTransform = new RotateTransform();
            rotateTransform.Angle = ObjectHandleHelper.GetAncestriesRotationAngle(ObjectVM.Parent);

            var centerPoint = ObjectHandleHelper.GetCenterPoint(rect);
            rotateTransform.CenterX = centerPoint.X;
            rotateTransform.CenterY = centerPoint.Y;

            var res = rotateTransform
                .Transform(new Point(rect.X, rect.Y - 24));
            res.X += 20;
            return res;
        }

        /// <summary>
        /// Writes to the parent use the name "Location.Top".
        /// </summary>
        protected override string PropertyFullName
        {
            get { return "Location." + propertyName; }
        }

        #endregion
    }
}
