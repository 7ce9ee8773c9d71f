namespace Domain.Core.Common
{
    /// <summary>A property value kept by its full name, with the kind of its value.</summary>
    public class PropertyInfo
    {
        public PropertyInfo(string propertyFullName, object value, PrimitiveType type)
        {
            PropertyFullName = propertyFullName;
            Value = value;
            Type = type;
        }

        public string PropertyFullName { get; }

        public object Value { get; }

        public PrimitiveType Type { get; }
    }
}
