/*
 * Picks a maximum width for a property editor from a type name in values[0] and a width in
 * values[1]. The name "ScriptBlock" means unlimited; otherwise the width is capped by a numeric
 * parameter parsed with the binding culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.Scripting.Converters
{
    internal class ScriptBlockPropertyEditorMaxWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length <= 1)
            {
                return null;
            }

            if (values[0] as string == "ScriptBlock")
            {
                return double.MaxValue;
            }

            if (parameter == null)
            {
                return values[1];
            }

            if (double.TryParse(PrimitiveValueConverter.ConvertToString(parameter), NumberStyles.Float, culture, out var paramWith))
            {
                // A width that is not a double falls back to the parameter: with parameter "300",
                // a width of 450.0 gives 300, and an unset value also gives 300.
                var maxWidth = values[1] is double width ? width : paramWith;
                return Math.Min(paramWith, maxWidth);
            }
            return values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
