/*
 * Holds string constants for keys and prefixes in binding data. Because they are public const,
 * each value is copied into every assembly that compiles against it, so a changed value only takes
 * effect there after a rebuild.
 */
namespace Bellero.DomainLayer.Constants
{
    public static class BindingKey
    {        
        public const string Address = "IecAddress";
        /// <summary>
        /// Unlike RecipeKey, TargetKey and VariableKey, this prefix has no trailing dot.
        /// </summary>
        public const string AlarmKey = "@AllAlarm";
        public const string BindingType = "BindingType";
        public const string Converter = "Converter";
        public const string FallbackValue = "FallbackValue";
        public const string Id = "Id";
        public const string Mode = "Mode";
        public const string Name = "Name";
        public const string RecipeControl = "RecipeControl";
        public const string RecipeFamily = "RecipeFamily";
        public const string RecipeGroup = "RecipeGroup";
        public const string RecipeIngredient = "RecipeIngredient";
        public const string RecipeKey = "@recipe.";
        public const string ScreenKey = "@screen";
        public const string Source = "Source";
        public const string TargetKey = "@target.";        
        public const string Type = "Type";
        public const string TypeValue = "Binding";        
        public const string VariableKey = "@var.";
        public const string Value = "Value";
    }
}
