namespace Bellero.LanreLix.Common
{
    /// <summary>
    /// Keys and values of the property and binding dictionaries that the migrated objects hand to
    /// the domain layer's property factory ("Name", "Type", "Value", …; a binding as "Type" =
    /// "Binding" with its "BindingType", "Source", "Mode", …, an alarm source member as its
    /// "Name" and the group id as "Expression").
    /// </summary>
    internal static class SchemeNames
    {
        public const string PropertyNameString = "Name";

        public const string Type = "Type";

        public const string TypeString = Type;

        public const string Struct = "Struct";

        public const string PropertyExpressionString = "Expression";

        public const string BindingTypeString = "BindingType";

        public const string SourceString = "Source";

        public const string FallbackValueString = "FallbackValue";

        public const string ModeString = "Mode";

        public const string ConverterString = "Converter";

        public const string AlarmBindObjectTypeString = "AlarmBindObjectType";
    }
}
