using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Bellero.Infrastructure.Helpers
{
    public static class EnumHelper
    {
        #region Field Declarations

        private static IDictionary<string, IEnumerable<string>> enumTable;
        
        public static IEnumerable<IEnumValueItem> NavigationTypes = new List<IEnumValueItem>
        {
            new EnumValueItem(0, "Left", "NavigationLeft", null),
            new EnumValueItem(1, "Icon", "NavigationIcon", null),
            new EnumValueItem(2, "Slide", "NavigationSlide", null),
            new EnumValueItem(3, "Blank", "NavigationBlank", null)
        };

        #endregion

        #region Static Code

        public static void AddTable(IDictionary<string, object> data)
        {
            if (data == null)
                throw new ArgumentNullException();

            if (enumTable == null)
                enumTable = new Dictionary<string, IEnumerable<string>>();

            foreach (KeyValuePair<string, object> item in data)
            {
                var names = (IEnumerable<object>)item.Value;
                enumTable[item.Key] = names.Select(x => (string)x).ToArray();
            }
        }

        public static string GetEnumDescriptionAttributeValue(object value)
        {
            var description = value.GetType().GetField(value.ToString())
                ?.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
            return description?.Length > 0 ? description[0].Description : value.ToString();
        }

        public static IEnumerable<IEnumValueItem> GetEnumValueBasedOnProperty(IProperty property)
        {
            IEnumerable<IEnumValueItem> values = null;

            string name = property.Name;

            if (name == "NavigationType")
                values = NavigationTypes;

            return values;
        }


        public static IEnumerable<string> GetEnumValues(string text)
        {
            if (string.IsNullOrEmpty(text))
                throw new ArgumentNullException();

            var splitFullName = text.Split(".".ToCharArray());

            if (!enumTable.ContainsKey(splitFullName[0]))
                return null;

            return enumTable[splitFullName[0]];
        }

        #endregion
    }
}
