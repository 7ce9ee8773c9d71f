/*
 * Turns a name-to-value dictionary into a list of descriptor dictionaries, one per entry, each
 * carrying the entry's key and value and the same subtype.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    using System;
    using System.Collections.Generic;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.Properties;
    using Bellero.DomainLayer.Services;
    using Bellero.SharedInterfaces.Events;
    using Bellero.SharedInterfaces.Interfaces;

    public static class ListHelper
    {
        #region Public Methods and Operators

        public static IList<object> ConvertListData(IDictionary<string, object> data, string subtype)
        {
            // Null data or an empty subtype gives null, not an empty list; an empty dictionary
            // gives an empty list.
            if (data == null || string.IsNullOrEmpty(subtype))
                return null;

            List<object> retValue = new List<object>();
            foreach (var item in data)
            {
                var content = new Dictionary<string, object>();
                // Example: {"A": 1} with subtype "Int" becomes one entry { Name = "A", Type =
                // "Int", Default = 1 }, in the dictionary's enumeration order.
                content.Add("Name", item.Key);
                content.Add("Type", subtype);
                content.Add("Default", item.Value);
                retValue.Add(content);
            }
            return retValue;
        }

        #endregion
    }
}
