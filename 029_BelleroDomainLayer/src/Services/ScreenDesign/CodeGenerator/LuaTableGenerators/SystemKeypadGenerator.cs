/*
 * Builds a Lua file body holding the numeric and string system keypads, given a dictionary keyed
 * by keypad type. Generate needs both keys to be present; otherwise it returns an empty string.
 * Each keypad's properties are turned into a name-to-value map by GetPropertiesAndValues. Both
 * maps are nested under "NumkeyLabel" and "KeypadLabel", and the base CreateTable renders them.
 * The leading assignment text is then rewritten to "return", so the chunk returns the table.
 */
using System.Collections.Generic;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Models.Binding.LanguageTable;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    internal class SystemKeypadGenerator : AbstractLuaTableGenerator
    {
        protected override string GeneratorType
        {
            get { return "SystemKeypad"; }
        }

        /// <summary>
        /// Default constructor 
        /// </summary>
        public SystemKeypadGenerator()
        {

        }

        /// <summary>
        /// Generates the lua file of type System Keypad
        /// </summary>
        /// <param name="source"> Source object for lua file generation</param>
        /// <param name="indent">space at the beggining to look like nested tree</param>
        /// <returns>Generated SystemKeypad file data.</returns>
        public override string Generate(object source, int indent)
        {
            var objects = source as IDictionary<ScreenDesignItemType, IPropertyObject>;
            var builder = new StringBuilder();
            // A key that is present with a null value still passes this check and yields an empty
            // map for that keypad.
            if (objects != null && objects.ContainsKey(ScreenDesignItemType.SystemNumericKeypad) && objects.ContainsKey(ScreenDesignItemType.SystemStringKeypad))
            {
                var numericObject = objects[ScreenDesignItemType.SystemNumericKeypad];
                var keypadObject = objects[ScreenDesignItemType.SystemStringKeypad];
                var numericKeyPropertyList = this.GetPropertiesAndValues(numericObject);
                var keypadPropertyList = this.GetPropertiesAndValues(keypadObject);
                var keypadObjectList = new Dictionary<string, object>()
                {
                    {"NumkeyLabel", numericKeyPropertyList},
                    {"KeypadLabel", keypadPropertyList}
                };

                builder.AppendLine(base.CreateTable(keypadObjectList, 0));
				// The replace works only if the table text contains exactly "SystemKeypad =";
				// otherwise the output is left unchanged.
				builder.Replace("SystemKeypad =", "return");
            }

            return builder.ToString();
        }

        private IDictionary<string, object> GetPropertiesAndValues(IPropertyObject keypadObject)
        {
            var propertyValues = new Dictionary<string, object>();
            // A null keypad gives an empty map, which renders as an empty nested table.
            if (keypadObject == null)
            {
                return propertyValues;
            }

            foreach (var property in keypadObject?.Properties)
            {
                // Data-bound language-table properties store the numeric part of ElementName
                // before the first colon instead of their value.
                if (property is Models.ScreenDesign.Properties.Property castedProperty && castedProperty.IsDataBound)
                {
                    if (castedProperty.Value is LanguageTableBinding languageTableBinding)
                    {
                        string index = languageTableBinding.ElementName;
                        if (index != null)
                        {
                            int idx = index.IndexOf(':');
                            if (idx > -1)
                            {
                                // The TryParse result is ignored, so a non-numeric prefix stores
                                // 0. For example, "12:Title" gives 12 and "ab:Title" gives 0.
                                int.TryParse(index.Substring(0, idx), out int parsedIndex);
                                propertyValues.Add(property.Name, parsedIndex);
                                continue;
                            }
                        }
                    }
                }
                // Other properties are read back through the Properties indexer by name. A second
                // property with the same name would make Add throw.
                object value = keypadObject.Properties[property.Name];
                propertyValues.Add(property.Name, value);
            }
            return propertyValues;
        }
    }
}
