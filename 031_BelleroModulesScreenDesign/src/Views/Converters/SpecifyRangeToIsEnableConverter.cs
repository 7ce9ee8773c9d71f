/*
 * Enables a control only when the first bound value is true and the second is
 * SpacingSelection.Manual; fewer than two values, a non-bool or another selection give false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BRASANO.MiviTia.Defines;

namespace Bellero.Modules.ScreenDesign.Views.Converters
{
    public class SpecifyRangeToIsEnableConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length > 1 && values[0] is bool isEnable && isEnable)
            {
                if (values[1] is SpacingSelection spacingSelection && spacingSelection == SpacingSelection.Manual)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// The converter is one-way; writing back through the binding throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
