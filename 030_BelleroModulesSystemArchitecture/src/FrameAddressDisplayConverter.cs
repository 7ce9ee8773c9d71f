/*
 * Multi-binding converter that turns a function-code address string (values[0]) and an integer
 * (values[1]) into display text through the localized PI_MB_FC_ADDRESS_FORMAT format. Anything
 * other than exactly two values gives an empty string. An empty address or a non-positive or
 * non-int number gives null. ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.Modules.SystemArchitecture.ViewModels;

namespace Bellero.Modules.SystemArchitecture
{
    public class FrameAddressDisplayConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if ((values?.Length != 2)) return string.Empty;

            var functionCodeAddressRepresentation = values[0] as string;

            if (string.IsNullOrEmpty(functionCodeAddressRepresentation))
                return null;

            var rowPrefix = values[1] is int ? (int) values[1] : 0;

            if (rowPrefix > 0)
                return String.Format(
                    CultureInfo.CurrentCulture,
                    FramesViewModel.GetLocalizedValue("PI_MB_FC_ADDRESS_FORMAT"),
                    functionCodeAddressRepresentation, rowPrefix);

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
