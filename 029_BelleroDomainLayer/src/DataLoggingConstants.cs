using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer
{
    /// <summary>
    /// Keys of a saved model's property entries ({Name, Value: {Type, …}}), as the binding files hold them.
    /// </summary>
    internal static class DataLoggingConstants
    {
        internal static class Properties
        {
            public const string PropertiesKey = "Properties";
            public const string NameKey = "Name";
            public const string ValueKey = "Value";
            public const string TypeKey = "Type";
            public const string ChildrenPropertyKey = "Children";

            /// <summary>The value type of a property that holds a binding.</summary>
            public const string BindingKey = "Binding";
        }

        internal static class Variable
        {
            /// <summary>A variable's source property.</summary>
            public const string SourcePropName = VariablePropertyNames.Source;
        }
    }
}
