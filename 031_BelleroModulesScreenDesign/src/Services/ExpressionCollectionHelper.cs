/*
 * Builds defaults for converter editing from a converter's target property. DefaultValue wraps
 * that property's type and a cloned value in a new AnyValue, while ExpressionCollection builds a
 * one-row list whose row pairs an "Expression" Key with a Value shaped like the target property.
 * Both return null when the argument is not an IConverter, and both copy values through
 * CloneValue, so a binding contributes a copy of its fallback instead of itself.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.Services
{
    public static class ExpressionCollectionHelper
    {
        public static object DefaultValue(object converter)
        {
            var converterObj = converter as IConverter;
            if (converterObj == null)
            {
                return null;
            }

            // The nested initializer sets Type and Value on the Property object AnyValue already
            // holds instead of assigning a new one.
            return new AnyValue
            {
                Value =
                {
                    Type = converterObj.TargetProperty.Type,
                    Value = CloneValue(converterObj.TargetProperty.Value),
                }
            };
        }

        public static object ExpressionCollection(object converter)
        {
            var converterObj = converter as IConverter;
            if (converterObj == null)
            {
                return null;
            }

            return new ListValue(new List<IPropertyCollectionValue>
            {
                new PropertyCollectionCore(false)
                {
                    KeyProperty(),
                    ValueProperty(converterObj.TargetProperty),
                }
            }, "KeyValuePair");
        }

        /// <summary>
        /// A binding is replaced by a clone of its fallback value, so the result holds a plain
        /// value; any other value is cloned directly.
        /// </summary>
        private static IPropertyValue CloneValue(IPropertyValue value)
        {
            var bindingValue = value as IBinding;
            if (bindingValue != null)
            {
                return bindingValue.FallbackValue.Clone();
            }

            return value.Clone();
        }

        private static IProperty KeyProperty()
        {
            return new Property("Key")
            {
                Type = "Any",
                Value = KeyValue(),
            };
        }

        /// <summary>
        /// The key is an unnamed Expression-typed property starting from a new empty
        /// ExpressionValue.
        /// </summary>
        private static IPropertyValue KeyValue()
        {
            return new AnyValue
            {
                Value = new Property("")
                {
                    Type = "Expression",
                    Value = new ExpressionValue(),
                }
            };
        }

        private static IProperty ValueProperty(IProperty property)
        {
            return new Property("Value")
            {
                Type = "Any",
                Value = ValueValue(property),
            };
        }

        private static IPropertyValue ValueValue(IProperty property)
        {
            return new AnyValue
            {
                Value = new Property("")
                {
                    Type = property.Type,
                    Value = CloneValue(property.Value),
                }
            };
        }
    }
}
