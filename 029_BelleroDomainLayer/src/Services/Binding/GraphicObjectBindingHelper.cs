/*
 * Converts between property paths and the nested {Name, Property} dictionaries that describe a
 * binding target on a graphic object, and builds readable dotted names. DictionaryFrom and
 * DictionaryFromStringList add one nesting level per path step, with list items encoded by index
 * as placeholder entries. FullNameOf and GetSourceElementName go the other way, producing names
 * such as Items[2].Color or Btn.Fill.Color.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Binding
{
    public static class GraphicObjectBindingHelper
    {
        public static IDictionary<string, object> DictionaryFrom(IPropertyObject propObject, IProperty property)
        {
            // The property's ancestors are reversed so the path runs from the outermost property
            // down to the property itself.
            return new Dictionary<string, object>
            {
                    { "Name", propObject.Name },
                    { "Property", DictionaryFrom(property.AncestorsAndSelf().Reverse().ToArray()) },
            };
        }

        public static IDictionary<string, object> DictionaryFrom(params IProperty[] properties)
        {
            var data = new Dictionary<string, object>();
            if (properties is null)
            {
                return data;
            }

            switch (properties.Length)
            {
                case 0: break;
                case 1: data.Add("Name", properties[0].Name); break;
                default:
                    {
                        data.Add("Name", properties[0].Name);
                        // When the step is a list, the next step's name is parsed as an item index
                        // and that many empty dictionaries are padded before the nested entry for
                        // the remaining steps. Example: Items, 2, Color gives {Name: Items,
                        // Property: [{}, {}, {Name: Color}]}; an unparsable index counts as 0.
                        if (properties[0].Value is IListProperty)
                        {
                            int.TryParse(properties[1].Name, out int count);
                            var n = new List<object>();
                            foreach (int _ in Enumerable.Range(0, count))
                            {
                                n.Add(new Dictionary<string, object>());
                            }
                            n.Add(DictionaryFrom(properties.Skip(2).ToArray()));
                            data.Add("Property", n);
                        }
                        else
                        {
                            data.Add("Property", DictionaryFrom(properties.Skip(1).ToArray()));
                        }
                    }
                    break;
            }

            return data;
        }

        public static Dictionary<string, object> DictionaryFromStringList(List<string> stringList)
        {
            var data = new Dictionary<string, object>();
            // Same nesting as above but without list handling; a null or empty list gives an empty
            // dictionary, and [A, B] gives {Name: A, Property: {Name: B}}.
            int stringCount = stringList?.Count ?? 0;
            switch (stringCount)
            {
                case 0: break;
                case 1:
                    {
                        data.Add("Name", stringList[0]);
                    }
                    break;
                default:
                    {
                        if (stringList == null) return data;
                        data.Add("Name", stringList[0]);
                        data.Add("Property", DictionaryFromStringList(stringList.Skip(1).ToList()));
                        break;
                    }
            }
            return data;
        }

        /// <summary>
        /// Recurses to the root and joins names with dots, except that a child of a list property
        /// is written in brackets and appended directly, so Items, 2, Color yields Items[2].Color.
        /// </summary>
        public static string FullNameOf(this IProperty property)
        {
            string result = string.Empty;
            if (property.Parent is not null)
            {
                result = FullNameOf(property.Parent);
            }
            string name = property.Name;
            if (property.Parent?.Value is IListProperty)
            {
                name = FormattableString.Invariant($"[{name}]");
            }
            if (string.IsNullOrEmpty(result))
            {
                return name;
            }
            if (property.Parent?.Value is IListProperty)
            {
                string listItemName = FormattableString.Invariant($"{result}{name}");
                return listItemName;
            }
            return FormattableString.Invariant($"{result}.{name}");
        }

        public static string GetSourceElementName(IReadOnlyDictionary<string, object> sourceValue)
        {
            var elementName = sourceValue["Name"].ToString();
            var sub = sourceValue["Property"] as Dictionary<string, object>;
            // Only values of type Dictionary<string, object> are followed, so a list under
            // Property ends the walk. Example: {Name: Btn, Property: {Name: Fill, Property: {Name:
            // Color}}} adds Fill in the loop and Color after it, giving Btn.Fill.Color.
            while (sub != null && sub.ContainsKey("Property") && sub["Property"] is Dictionary<string, object> try_sub)
            {
                elementName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", elementName, sub["Name"]);
                sub = try_sub;
            }

            if(sub != null)
                elementName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", elementName, sub["Name"]);

            return elementName;
        }
    }
}
