/*
 * Turns an object shown in an auto-complete list into one display piece, chosen by the binding's
 * converter parameter: "Name", "Type" or "Element". Convert picks a per-kind helper by matching
 * the value's implemented interfaces against a static table keyed by IVariable, IPropertyObject
 * and IProperty. Null or unmatched values go to a default helper instead. Each helper is a single
 * stateless instance shared by every converter instance. Conversion is one-way, and ConvertBack
 * always throws.
 */
namespace Bellero.PropertyInspector.Views.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;

    public class AutoCompleteConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Intersect keeps the order of the table's keys, so a value implementing more than
                // one registered interface gets only the first key met in the dictionary's
                // enumeration; the other helpers are ignored.
                Type key = converters.Keys.Intersect(value.GetType().GetInterfaces()).FirstOrDefault();
                if (key != null)
                {
                    return converters[key].Convert(value, targetType, parameter, culture);
                }
            }

            // Null values and values matching no key land here and get the default behaviour
            // instead of an exception.
            return defaultConverter.Convert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings work; any binding that tries to write a value back throws.
            throw new NotSupportedException();
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Keys are interface types, not concrete types, because the lookup compares them with
        /// GetInterfaces of the runtime value; a new kind of item needs an entry here under its
        /// interface.
        /// </summary>
        private static readonly IDictionary<Type, IConverter> converters = new Dictionary<Type, IConverter>
        {
            { typeof(IVariable), new VariableConverter() },
            { typeof(IPropertyObject), new PropertyObjectConverter() },
            { typeof(IProperty), new PropertyConverter() }
        };

        private static readonly IConverter defaultConverter = new DefaultConverter();

        #endregion Private Fields

        #region Private Classes

        /// <summary>
        /// Same shape as IValueConverter.Convert, so each helper receives the binding's arguments
        /// unchanged.
        /// </summary>
        private interface IConverter
        {
            #region Public Methods

            object Convert(object value, Type targetType, object parameter, CultureInfo culture);

            #endregion Public Methods
        }

        private class DefaultConverter : IConverter
        {
            #region Public Methods

            /// <summary>
            /// "Name" and any unknown parameter give back the value itself, while "Type" and
            /// "Element" give an empty string so those columns stay blank.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                switch (parameter as string)
                {
                    case "Name":
                    {
                        return value;
                    }

                    case "Type":
                    case "Element":
                    {
                        return string.Empty;
                    }
                }
                return value;
            }

            #endregion Public Methods
        }

        private class PropertyConverter : IConverter
        {
            #region Public Methods

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                switch (parameter as string)
                {
                    case "Name":
                    {
                        // This helper is only picked for IProperty values, so the match normally
                        // succeeds; if it fails, break falls through to returning the value
                        // unchanged.
                        if (value is IProperty property)
                        {
                            return property.Name;
                        }

                        break;
                    }

                    case "Type":
                    {
                        if (value is IProperty property)
                        {
                            return property.Type;
                        }

                        break;
                    }

                    case "Element":
                    {
                        return string.Empty;
                    }
                }

                return value;
            }

            #endregion Public Methods
        }

        private class PropertyObjectConverter : IConverter
        {
            #region Public Methods

            /// <summary>
            /// Same rules as PropertyConverter, but Name and Type come from IPropertyObject, and
            /// "Element" is always empty for this kind.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                switch (parameter as string)
                {
                    case "Name":
                    {
                        if (value is IPropertyObject propertyObject)
                        {
                            return propertyObject.Name;
                        }

                        break;
                    }

                    case "Type":
                    {
                        if (value is IPropertyObject propertyObject)
                        {
                            return propertyObject.Type;
                        }

                        break;
                    }

                    case "Element":
                    {
                        return string.Empty;
                    }
                }

                return value;
            }

            #endregion Public Methods
        }

        private class VariableConverter : IConverter
        {
            #region Public Methods

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // A value that is not a variable is returned as it is, before the parameter is
                // looked at.
                if (!(value is IVariable v))
                {
                    return value;
                }

                switch (parameter as string)
                {
                    case "Name":
                    {
                        return v.Name;
                    }

                    case "Type":
                    {
                        // Plain variables report their own VariableType, while UDT variables
                        // report the element types of their user-defined type.
                        if (v.VariableType != VariableTypes.UDT)
                        {
                            return v.VariableType;
                        }

                        return v.UdtType.ElementVariableTypes;
                    }

                    case "Element":
                    {
                        if (v.VariableType != VariableTypes.UDT)
                        {
                            return string.Empty;
                        }

                        // Builds one "From...To" range per array dimension, separated by commas.
                        // For example, dimensions 0..9 and 1..3 give "[0...9,1...3]". The comma
                        // left after the last range is removed before the closing bracket is
                        // added.
                        string element = "[";
                        v.UdtType.ArrayDimensions.ForEach(x => element += $"{x.From}{"..."}{x.To},");
                        element = element.Remove(element.Length - 1, 1);
                        return element + "]";
                    }

                    default:
                    {
                        return value;
                    }
                }
            }

            #endregion Public Methods
        }

        #endregion Private Classes
    }
}
