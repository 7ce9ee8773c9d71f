/*
 * Two static classes of compile-time string constants: script-related names in ScriptNames and
 * setting keys in SettingsKey. Because they are const, each value is copied into every assembly
 * that uses it at compile time, so changing a value needs those assemblies rebuilt.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign
{
    public static class ScriptNames
    {
        public const string AdjustBy = "AdjustBy";
        /// <summary>
        /// This value and the next start with a lowercase letter, as does PostPaint's, so a string
        /// is not always equal to its constant name.
        /// </summary>
        public const string Arrange = "arrange";
        public const string ArrangeObject = "arrangeObject";
        public const string ArrangeObjectGroup = "ArrangeObjectGroup";
        public const string ArrangeX = "ArrangeX";
        public const string ArrangeY = "ArrangeY";
        public const string BTViewModel = "BTViewModel";
        public const string BelleroValidationDefinition = "BelleroValidationDefinition";
        public const string CategoryDefinition = "CategoryDefinition";
        public const string DesignPaint = "DesignPaint";
        public const string GlobalPropertyDefinition = "GlobalPropertyDefinition";
        public const string LocationDefinition = "LocationDefinition";
        public const string LocationValues = "LocationValues";
        public const string MoveTo = "MoveTo";
        public const string PostPaint = "postPaint";
        public const string PrivatePropertyDefinition = "PrivatePropertyDefinition";
        public const string PrivatePropertyValues = "PrivatePropertyValues";
        public const string PropertyDefinition = "PropertyDefinition";
        public const string PropertyValues = "PropertyValues";
        /// <summary>
        /// The value is shortened to end in Prev, unlike the constant name.
        /// </summary>
        public const string SetPasteObjectPositionPrevious = "SetPasteObjectPositionPrev";
        public const string Settings = "Settings";
        public const string SpecificPropertyValues = "SpecificPropertyValues";
        public const string View = "View";
    }

    public static class SettingsKey {
        public const string Hidden = "Hidden";
        public const string Priority = "Priority";
        public const string Scrollable = "Scrollable";
    }
}
