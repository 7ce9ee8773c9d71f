/*
 * Builds comma-separated lists of BindingMarkerType names as static strings and resolves a marker
 * specification into one of them. Each list is a fixed set of names joined by commas, mostly led
 * by "Constant,Reset". ConvertLuaSupportedBindingMarker passes explicit lists through unchanged,
 * maps a single preset name to its list, and falls back to DefaultBinding. Static fields are
 * initialized in textual order. LanguageAndBinding must therefore stay below DefaultBinding; if it
 * came first, it would concatenate null and begin with a bare comma.
 */
namespace Bellero.Infrastructure.Defines
{
    using System;
    using System.Linq;
    using System.Text;
    using Bellero.PropertyInspector.ViewModels;

    /// <summary>
    /// Define the <see cref="BindSupportedMarkerHelper" /> class.
    /// </summary>
    public static class BindSupportedMarkerHelper
    {
        /// <summary>
        /// Get All type.
        /// </summary>
        public static string All = GetCommaSeperatedItem((BindingMarkerType[])Enum.GetValues(typeof(BindingMarkerType)));

        /// <summary>
        /// Get CommonIntegerBinding.
        /// </summary>
        public static string CommonIntegerBinding = string.Concat(
            GetConstantAndReset(),
            ",",
            GetCommaSeperatedItem(
                BindingMarkerType.Variable,
                BindingMarkerType.Target,
                BindingMarkerType.Recipe,
                BindingMarkerType.LoggingGroup,
                BindingMarkerType.Alarm));

        /// <summary>
        /// Unlike CommonIntegerBinding, this leads with Reset alone, without Constant.
        /// string.Concat calls ToString on the enum, so it yields
        /// "Reset,Variable,Target,Recipe,LoggingGroup,Alarm".
        /// </summary>
        public static string CommonIntegerBindingReadOnly = string.Concat(
            BindingMarkerType.Reset,
            ",",
            GetCommaSeperatedItem(
                BindingMarkerType.Variable,
                BindingMarkerType.Target,
                BindingMarkerType.Recipe,
                BindingMarkerType.LoggingGroup,
                BindingMarkerType.Alarm));

        /// <summary>
        /// Get Default binding (Constant/Reset/Variable/Target/Recipe/GraphicObject/LoggingGroup/Alarm).
        /// </summary>
        public static string DefaultBinding = string.Concat(
            GetConstantAndReset(),
            ",",
            GetCommaSeperatedItem(
                BindingMarkerType.Variable,
                BindingMarkerType.Target,
                BindingMarkerType.Recipe,
                BindingMarkerType.GraphicObject,
                BindingMarkerType.LoggingGroup,
                BindingMarkerType.Alarm));

        /// <summary>
        /// Get FontRelated.
        /// </summary>
        public static string FontRelated = string.Concat(
            GetConstantAndReset(),
            ",",
            GetCommaSeperatedItem(
                BindingMarkerType.LanguageFontType,
                BindingMarkerType.LanguageFontSize,
                BindingMarkerType.LanguageTableId,
                BindingMarkerType.LanguageTable));

        /// <summary>
        /// Get LanguageAndBinding.
        /// </summary>
        public static string LanguageAndBinding = string.Concat(
            DefaultBinding,
            ",",
            GetCommaSeperatedItem(BindingMarkerType.LanguageTableId, BindingMarkerType.LanguageTable));
        
        /// <summary>
        /// Get LanguageOnly.
        /// </summary>
        public static string LanguageOnly = string.Concat(
            GetConstantAndReset(),
            ",",
            GetCommaSeperatedItem(BindingMarkerType.LanguageTable));

        /// <summary>
        /// Get ResetAndConstant.
        /// </summary>
        public static string ResetAndConstant = GetCommaSeperatedItem(BindingMarkerType.Constant, BindingMarkerType.Reset);

        /// <summary>
        /// Get VariableOnly.
        /// </summary>
        public static string VariableOnly = string.Concat(
            GetConstantAndReset(),
            ",",
            GetCommaSeperatedItem(BindingMarkerType.Variable));

        /// <summary>
        /// Also leads with Reset only, giving
        /// "Reset,Variable,Target,Recipe,LanguageTable,LoggingGroup,Alarm".
        /// </summary>
        public static string VariableWithLanguageBinding = string.Concat(
            BindingMarkerType.Reset,
            ",",
            GetCommaSeperatedItem(
                BindingMarkerType.Variable,
                BindingMarkerType.Target,
                BindingMarkerType.Recipe,
                BindingMarkerType.LanguageTable,
                BindingMarkerType.LoggingGroup,
                BindingMarkerType.Alarm));

        /// <summary>
        /// Names keep the argument order, not enum order, giving
        /// "Constant,Reset,Target,GraphicObject,Variable".
        /// </summary>
        public static string ClickTriggerBinding = string.Concat(
            GetConstantAndReset(),
            ",",
            GetCommaSeperatedItem(
                BindingMarkerType.Target,
                BindingMarkerType.GraphicObject,
                BindingMarkerType.Variable));

        /// <summary>
        /// Convert the LUA Supported binding marker to show content.
        /// </summary>
        /// <param name="supportedMarkers"> Specify the supported marker. </param>
        /// <returns> Returns the converted content. </returns>
        public static string ConvertLuaSupportedBindingMarker(string supportedMarkers)
        {
            // Both null and "" resolve to DefaultBinding.
            if (string.IsNullOrEmpty(supportedMarkers))
            {
                return DefaultBinding;
            }

            // Any input with a comma splits into at least two parts and is taken as an explicit
            // marker list. For example "Variable,Alarm" gives 2 parts and is returned as is, and
            // "Variable," with a trailing comma does too.
            if (supportedMarkers.Split(',').Count() > 1)
            {
                return supportedMarkers;
            }

            // with a supported marker that is defined in this class. 
            return GetDefinedSupportedMarker(supportedMarkers);
        }

        /// <summary>
        /// Get Constant and Reset
        /// </summary>
        /// <returns> Returns the marker string. </returns>
        public static string GetConstantAndReset()
        {
            // Produces "Constant,Reset", the same text as ResetAndConstant. Many initializers
            // above call this method directly rather than reading that field.
            return GetCommaSeperatedItem(BindingMarkerType.Constant, BindingMarkerType.Reset);
        }
        
        /// <summary>
        /// Lets callers build a custom list with the same formatting. Passing no items returns an
        /// empty string.
        /// </summary>
        public static string SpecificItems(params BindingMarkerType[] items)
        {
            return GetCommaSeperatedItem(items);
        }

        /// <summary>
        /// Get combined marker strings.
        /// </summary>
        /// <param name="items"> Specify the binding marker. </param>
        /// <returns> Returns the marker string. </returns>
        private static string GetCommaSeperatedItem(params BindingMarkerType[] items)
        {
            var result = new StringBuilder();
            foreach (var item in items)
            {
                // A comma is prepended only once the builder already holds text, so the list has
                // no leading or trailing separator. For (Constant, Reset), the first pass appends
                // "Constant" and the second appends ",Reset".
                result.Append(result.Length > 0 ? "," + item : item.ToString());
            }

            // An empty items array returns "".
            return result.ToString();
        }

        /// <summary>
        /// Get defined supported marker for coresspanding defined string.
        /// </summary>
        /// <param name="supportedMarkers"> String to be checked. </param>
        /// <returns> Returns the coresspanding defined string. </returns>
        private static string GetDefinedSupportedMarker(string supportedMarkers)
        {
            var content = string.Empty;
            // Matching is exact and case-sensitive against the field names that nameof gives.
            // "variableOnly" would not match and would fall to the default case.
            switch (supportedMarkers)
            {
                case nameof(All):
                    content = All;
                    break;
                case nameof(LanguageAndBinding):
                    content = LanguageAndBinding;
                    break;
                case nameof(ResetAndConstant):
                    content = ResetAndConstant;
                    break;
                case nameof(FontRelated):
                    content = FontRelated;
                    break;
                case nameof(LanguageOnly):
                    content = LanguageOnly;
                    break;
                case nameof(VariableOnly):
                    content = VariableOnly;
                    break;
                case nameof(CommonIntegerBinding):
                    content = CommonIntegerBinding;
                    break;
                case nameof(VariableWithLanguageBinding):
                    content = VariableWithLanguageBinding;
                    break;
                case nameof(DefaultBinding):
                    content = DefaultBinding;
                    break;
                case nameof(ClickTriggerBinding):
                    content = ClickTriggerBinding;
                    break;
                // An unrecognized single token, such as a lone marker name like "Variable", is
                // returned unchanged. CommonIntegerBindingReadOnly has no case here, so its name
                // also comes back as is.
                default:
                    content = supportedMarkers;
                    break;
            }

            // The result is never null, because the caller has already returned DefaultBinding for
            // null and empty input.
            return content;
        }
    }
}
