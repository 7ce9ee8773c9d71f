namespace Bellero.Modules.Converters.Constants
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Class to define all the module specific string constants
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    public static class StringConstant
    {
        /// <summary>
        /// Section to group the string constants related to localization
        /// </summary>
        public const string PropertyInspectorLocalizationAssembly = "Bellero.PropertyInspector.Localization:LocalizedStrings:";
    }
}
