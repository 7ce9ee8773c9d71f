using System.Collections.Generic;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>The context of a number's editor: it keeps the lowest value among the edited objects (a bound value's fallback value).</summary>
    public class NumericValuePropertyEditorItemContext : PropertyEditorItemContext, INumericValuePropertyEditorItemContext
    {
        public NumericValuePropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects, PropertyDefinition primaryPropertyDefinition)
            : base(name, fullName, type, propertyObjects, primaryPropertyDefinition)
        {
        }

        public object MinValue { get; private set; }

        /// <summary>The primary object's value starts the minimum, each further one lowers it (compared as values of <paramref name="primitiveType"/>; null when one does not convert).</summary>
        protected void SetMinValue(PropertyObject propertyObject, bool primaryObject, PrimitiveType primitiveType)
        {
            var value = propertyObject.GetValue(FullName);
            if (value is BindingValue bindingValue)
            {
                value = bindingValue.FallbackValue;
            }

            if (primaryObject)
            {
                MinValue = value;
                return;
            }

            var first = PrimitiveValueConverter.TryConvert(primitiveType, value);
            var second = PrimitiveValueConverter.TryConvert(primitiveType, MinValue);
            MinValue = first == null || second == null ? null : first.CompareTo(second) < 0 ? first : second;
        }
    }
}
