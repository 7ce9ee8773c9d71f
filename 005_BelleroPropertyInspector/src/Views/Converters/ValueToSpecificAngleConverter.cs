/*
 * Snaps an integer angle to the nearest multiple of a step passed as the converter parameter, and
 * uses the same rule in both binding directions.
 */
namespace Bellero.PropertyInspector.Views.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class ValueToSpecificAngleConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => AdjustAngle(value, parameter);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => AdjustAngle(value, parameter);

        #endregion Public Methods

        #region Private Methods

        private int AdjustAngle(object value, object parameter)
        {
            int angle = 0;

            // A value that does not parse as an integer gives 0. A missing or unparsable step
            // defaults to 1, which only normalizes the angle into 0..359.
            if (int.TryParse(value?.ToString() ?? string.Empty, out angle))
            {
                if (!int.TryParse(parameter?.ToString() ?? string.Empty, out int adjust))
                {
                    adjust = 1;
                }

                while (angle < 0)
                {
                    angle += 360;
                }

                angle %= 360;
                // Rounds to the nearest step, with halves going down. For example, -100 with step
                // 45 becomes 260; its remainder 35 is above 22, so the result is 270. 350 with
                // step 45 gives 360, which is not wrapped back to 0.
                int remainder = angle % adjust;
                int toAdjust = adjust / 2;
                if (remainder <= toAdjust)
                {
                    angle = (angle / adjust) * adjust;
                }
                else
                {
                    angle = ((angle / adjust) + 1) * adjust;
                }
            }

            return angle;
        }

        #endregion Private Methods
    }
}
