/*
 * Gives the kinds of item a binding can refer to as string constants, each value spelled exactly
 * like its member name. Because they are const, the values are compiled into every calling
 * assembly, so a changed value takes effect only after those callers are rebuilt. Several values,
 * such as Alarm, Target and Variable, are repeated as separate constants in CommonStrings and
 * DataModelType, and they match only because the text is equal.
 */
namespace Bellero.DomainLayer.Interface
{
    public static class BindingTypeNames
    {
        public const string Alarm = "Alarm";

        public const string AlarmGroup = "AlarmGroup";

        public const string BindingSource = "BindingSource";

        public const string Converter = "Converter";

        public const string DataLogging = "DataLogging";

        public const string DirectText = "DirectText";

        public const string Driver = "Driver";

        public const string Expression = "Expression";

        public const string FontSize = "FontSize";

        public const string FontType = "FontType";

        public const string GraphicObject = "GraphicObject";

        public const string LanguageTable = "LanguageTable";

        public const string LoggingGroup = "LoggingGroup";

        public const string NamedConstant = "NamedConstant";

        public const string Object = "Object";

        public const string OperationLog = "OperationLog";

        public const string Recipe = "Recipe";

        public const string RecipeBindingIdentifier = "RecipeBindingIdentifier";

        public const string RecipeControl = "RecipeControl";

        public const string RecipeFamily = "RecipeFamily";

        public const string RecipeGroup = "RecipeGroup";

        public const string RecipeIngredient = "RecipeIngredient";

        public const string Resource = "Resource";

        public const string SecurityLevel = "SecurityLevel";

        public const string Target = "Target";

        public const string Variable = "Variable";
    }
}
