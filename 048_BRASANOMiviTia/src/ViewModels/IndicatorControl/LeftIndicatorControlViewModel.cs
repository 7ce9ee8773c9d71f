/*
 * Places the left-position indicator 24 units above the top-left corner and rotates it about the
 * rectangle's center. The point is then moved 20 units left in the output coordinates, after
 * rotation.
 */
using System.Windows;
using System.Windows.Media;

using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.ViewModels.IndicatorControl
{
    public class LeftIndicatorControlViewModel : AbstractIndicatorControlViewModel
    {
        #region コンストラクタ

        public LeftIndicatorControlViewModel() : base()
        {
            propertyName = "Left";
        }

        #endregion

        #region インスタンスメソッド

        public override Point GetControlPosition(Rect rect, double scale)
        {
            var rotateTransform = new RotateTransform();
            // Uses the parent's accumulated angle, not the object's, so ObjectVM must already be
            // set.
            rotateTransform.Angle = ObjectHandleHelper.GetAncestriesRotationAngle(ObjectVM.Parent);

            var centerPoint = ObjectHandleHelper.GetCenterPoint(rect);
            rotateTransform.CenterX = centerPoint.X;
            rotateTransform.CenterY = centerPoint.Y;

            var res = rotateTransform
                .Transform(new Point(rect.X, rect.Y - 24));
            res.X -= 20;
            return res;
        }

        /// <summary>
        /// Writes to the parent use the name "Location.Left".
        /// </summary>
        protected override string PropertyFullName
        {
            get { return "Location." + propertyName; }
        }

        #endregion
    }
}
