/*
 * Formats a recipe value for display by its variable type, for a multi-binding that supplies the
 * value first and the variable type second. The value is turned into a string and then parsed by
 * type. Boolean becomes localized on or off text, Timer and StopWatch become time strings, and
 * Date and DateTime become invariant month/day/year text. A value that fails to parse, or has any
 * other type, is returned unchanged, and only conversion toward display is supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.Core.Localization;
using Bellero.Shared.Extensions;
using Domain.Core.RecipeManagement;

namespace Bellero.Modules.RecipeManagement.Views
{
    /// <summary>
    /// Convert a recipe value to a string for broswe screen.
    /// </summary>
    internal sealed class RecipeValueToDisplayStringConverter : IMultiValueConverter
    {
        private const int ValuePos = 0;
        private const int VariableTypePos = 1;
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two bound values, or a missing variable type, yield an empty string
            // rather than an error.
            if (values == null || values.Length <= 1)
            {
                return string.Empty;
            }

            // The type slot must hold a boxed VariableTypes; an unset or differently typed binding
            // value fails this pattern.
            if (values[VariableTypePos] is not Domain.Core.Common.VariableTypes variableType)
            {
                return string.Empty;
            }

            return Convert(values[ValuePos], variableType);
        }

        private static object Convert(object value, Domain.Core.Common.VariableTypes variableType)
        {
            // Checked before string conversion, so a null value shows as empty text.
            if (value == null)
            {
                return string.Empty;
            }

            var valueStr = Domain.Core.Common.PrimitiveValueConverter.ConvertToString(value);
            switch (variableType)
            {
                case Domain.Core.Common.VariableTypes.Boolean:
                {
                    // A parse failure returns the original value, so the cell shows it as-is.
                    if (!IngredientHelper.TryParseToBool(valueStr, out var boolVal))
                    {
                        return value;
                    }

                    if (!boolVal)
                    {
                        return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Recipe.Localization", "TXT_BOOL_OFF");
                    }

                    return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Recipe.Localization", "TXT_BOOL_ON");
                }

                case Domain.Core.Common.VariableTypes.Timer:
                {
                    if (!valueStr.TryParseToUInt32(out var uiTime))
                    {
                        return value;
                    }

                    // Timer values are milliseconds. For example, 90061001 ms is 1 day, 1 hour, 1
                    // minute, 1 second and 1 ms, shown as "01 01:01:01.001".
                    var timeSpan = TimeSpan.FromMilliseconds(uiTime);
                    return FormattableString.Invariant($"{timeSpan.Days:D2} {timeSpan.Hours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}.{timeSpan.Milliseconds:D3}");
                }

                case Domain.Core.Common.VariableTypes.StopWatch:
                    {
                        if (!valueStr.TryParseToUInt32(out var uiTime))
                        {
                            return value;
                        }

                        // Stopwatch values are seconds. Hours are not carried into days, so 90000
                        // shows as "25:00:00".
                        var timeSpan = TimeSpan.FromSeconds(uiTime);
                        return FormattableString.Invariant($"{(int)timeSpan.TotalHours:D2}:{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}");
                    }

                case Domain.Core.Common.VariableTypes.Date:
                {
                    if (!valueStr.TryParseToDateTime(out var dateVal))
                    {
                        return value;
                    }

                    // The invariant culture keeps slashes and month-first order whatever the UI
                    // culture is.
                    return dateVal.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                }

                case Domain.Core.Common.VariableTypes.DateTime:
                {
                    if (!valueStr.TryParseToDateTime(out var dateVal))
                    {
                        return value;
                    }

                    // HH is the 24-hour clock, so 3 PM shows as 15.
                    return dateVal.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                }

                default:
                    return value;
            }
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Display-only converter: writing back through it throws.
            throw new NotSupportedException();
        }
    }
}
