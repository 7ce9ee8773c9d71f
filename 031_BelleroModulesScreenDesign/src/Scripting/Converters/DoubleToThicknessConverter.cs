/*
 * Builds a Thickness from a number by adding the value to the sides named in the parameter, on top
 * of fixed per-side adjustments. The value may be a double, an int, or anything
 * PrimitiveValueConverter can turn into a double. An unconvertible value counts as 0, and a null
 * value yields only the adjustments. ConvertBack returns the largest side.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.Scripting.Converters
{
    public class DoubleToThicknessConverter : IValueConverter
    {
        public double AdjustLeftBy { get; set; }

        public double AdjustTopBy { get; set; }

        public double AdjustRightBy { get; set; }

        public double AdjustBottomBy { get; set; }
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return new Thickness(AdjustLeftBy, AdjustTopBy, AdjustRightBy, AdjustBottomBy);
            }
            
            var primitiveValue = 0d;
            switch (value)
            {
                case double v:
                    primitiveValue = v;
                    break;
                
                case int v:
                    primitiveValue = v;
                    break;

                default:
                    if (PrimitiveValueConverter.TryConvert<double>(value, out var outValue))
                    {
                        primitiveValue = outValue;
                    }
                    break;
            }

            // A null or non-string parameter applies the value to all four sides; an empty string
            // splits into one empty entry, matches no side, and leaves only the adjustments.
            var parameters = (parameter as string)?.Split('|');
            if (parameters == null || parameters.Length == 0)
            {
                return new Thickness(primitiveValue + AdjustLeftBy, primitiveValue + AdjustTopBy, primitiveValue + AdjustRightBy, primitiveValue + AdjustBottomBy);
            }

            var thickness = new Thickness(AdjustLeftBy, AdjustTopBy, AdjustRightBy, AdjustBottomBy);
            // Names match case-insensitively, unknown names are ignored, and a repeated name adds
            // twice: value 4, AdjustLeftBy 1 and "Left|bottom" give (5, 0, 0, 4).
            foreach (var param in parameters)
            {
                if (param.Equals("left", StringComparison.OrdinalIgnoreCase))
                {
                    thickness.Left += primitiveValue;
                }
                else if (param.Equals("top", StringComparison.OrdinalIgnoreCase))
                {
                    thickness.Top += primitiveValue;
                }
                else if (param.Equals("right", StringComparison.OrdinalIgnoreCase))
                {
                    thickness.Right += primitiveValue;
                }
                else if (param.Equals("bottom", StringComparison.OrdinalIgnoreCase))
                {
                    thickness.Bottom += primitiveValue;
                }
            }
            return thickness;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Thickness thickness)
            {
                // Thickness(1, 5, 2, 3) gives 5, and any value that is not a Thickness gives 0.
                return Math.Max(thickness.Left, Math.Max(thickness.Top, Math.Max(thickness.Right, thickness.Bottom)));
            }
            return 0d;
        }
    }
}
