using System.Globalization;
using Bellero.Shared.Extensions;
using Domain.Core.Common;

namespace Bellero.Modules.RecipeManagement
{
    /// <summary>Reads the stored text of a recipe value as a value of its ingredient's kind.</summary>
    internal static class IngredientHelper
    {
        /// <summary>A boolean value as stored: "True"/"False" (case ignored) or "1"/"0".</summary>
        public static bool TryParseToBool(string value, out bool result)
        {
            if (value.TryParseToBoolean(out result))
            {
                return true;
            }

            switch (value?.Trim())
            {
                case "1":
                    result = true;
                    return true;
                case "0":
                    result = false;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The stored <paramref name="value"/> as a value of <paramref name="variableType"/>: a bool, the unsigned whole
        /// number that times and dates are stored as (milliseconds, seconds, unix seconds), a number or the text; null
        /// when the text is not such a value.
        /// </summary>
        public static object ParseValue(VariableTypes variableType, string value)
        {
            switch (variableType)
            {
                case VariableTypes.Boolean:
                    return TryParseToBool(value, out var boolValue) ? boolValue : null;
                case VariableTypes.Time:
                case VariableTypes.Timer:
                case VariableTypes.StopWatch:
                case VariableTypes.FormattedTime:
                case VariableTypes.UtcDateTime:
                case VariableTypes.RawDateTime:
                    return value.TryParseToUInt32(out var uintValue) ? uintValue : null;
                case VariableTypes.Quantity:
                    return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : null;
                default:
                    return value;
            }
        }
    }
}
