/*
 * Names data model kinds as string constants whose values equal their member names. Several repeat
 * values of BindingTypeNames or CommonStrings as separate constants, so they agree only as long as
 * the text stays identical.
 */
namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// the Data Model Type Constants
    /// </summary>
    public static class DataModelType
    {
        public const string Alarm = "Alarm";

        public const string AlarmGroup = "AlarmGroup";

        public const string AllAlarm = "AllAlarm";

        public const string AllDataLogging = "AllDataLogging";

        public const string Equipment = "Equipment";

        /// <summary>
        /// Plain Ingredient; BindingTypeNames uses RecipeIngredient, and the two strings never
        /// compare equal.
        /// </summary>
        public const string Ingredient = "Ingredient";

        public const string LoggingGroup = "LoggingGroup";

        public const string LoggingRecord = "LoggingRecord";

        /// <summary>
        /// OperationLogGroup, not the OperationLog used in BindingTypeNames and CommonStrings.
        /// </summary>
        public const string OperationLogGroup = "OperationLogGroup";

        public const string ProjectSettings = "ProjectSettings";

        public const string Recipe = "Recipe";

        public const string RecipeControl = "RecipeControl";

        public const string RecipeFamily = "RecipeFamily";

        public const string RecipeGroup = "RecipeGroup";

        public const string ScreenFolder = "ScreenFolder";

        public const string Settings = "Settings";

        public const string SystemErrorGroup = "SystemErrorGroup";

        public const string User = "User";

        public const string UserGroup = "UserGroup";

        public const string Variable = "Variable";

        public const string VarTypes = "VarTypes";
    }
}
