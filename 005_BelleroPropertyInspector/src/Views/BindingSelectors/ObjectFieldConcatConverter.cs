/*
 * Combines an object name and a field name from a multi-binding into one dotted path for display.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// 此轉換器 - 將物件名稱與欄位名稱以「.」串接
    /// </summary>
    public class ObjectFieldConcatConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var result = string.Empty;

            // Expects the object name first and the field name second; values that are not strings
            // become null and count as blank.
            var targetObject = values[0] as string;
            var targetField = values[1] as string;

            // When the object name is blank, the field is ignored and the result is an empty
            // string.
            if (!string.IsNullOrWhiteSpace(targetObject))
            {
                if (!string.IsNullOrWhiteSpace(targetField))
                {
                    // For example, Motor and Speed give "Motor.Speed", while Motor with a blank
                    // field gives just "Motor".
                    result = $"{targetObject}{"."}{targetField}";
                }
                else
                {
                    result = targetObject;
                }
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null, so the converter cannot write the path back into its parts.
            return null;
        }
    }
}
