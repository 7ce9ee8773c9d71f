/*
 * Builds the display text for a frame's address from two bound values, a start address string and
 * a register count, using a localized format string from FramesViewModel. Any other number of
 * values gives an empty string, and a missing address or a count that is not a positive int gives
 * null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Bellero.PropertyInspector.ViewModels;

namespace Bellero.PropertyInspector.Controls
{
    public class FrameAddressDisplayConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 2)
            {
                return string.Empty;
            }

            string address = values[0] as string;

            if (string.IsNullOrEmpty(address))
            {
                return null;
            }

            int registerCount;

            object secondObject = values[1];

            // The count must be a boxed int, so a long or string count falls back to 0 and yields
            // null.
            if (secondObject is int)
            {
                registerCount = (int)secondObject;
            }
            else
            {
                registerCount = 0;
            }

            if (registerCount <= 0)
            {
                return null;
            }

            return string.Format(CultureInfo.CurrentCulture,
                                 FramesViewModel.GetLocalizedValue("PI_MB_FC_ADDRESS_FORMAT"),
                                 address,
                                 registerCount);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
