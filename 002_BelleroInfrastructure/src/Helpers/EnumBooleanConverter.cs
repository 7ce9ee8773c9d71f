/*
 * Lets a boolean target stand for one enum member, named by the converter parameter, so several
 * targets can share one enum source property.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Bellero.Infrastructure.Helpers
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }
            if (!(parameter is string parameterString))
            {
                return DependencyProperty.UnsetValue;
            }
            // Parsing throws if the parameter is not a member name of the bound value's enum type.
            return Enum.Parse(value.GetType(), parameterString).Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(parameter is string parameterString))
            {
                return DependencyProperty.UnsetValue;
            }
            // Only true writes back; false becomes Binding.DoNothing, so clearing a target leaves
            // the source unchanged.
            if (!true.Equals(value))
            {
                return Binding.DoNothing;
            }
            return Enum.Parse(targetType, parameterString);
        }
    }
}
