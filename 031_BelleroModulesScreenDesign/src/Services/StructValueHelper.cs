/*
 * Turns a script table of struct field descriptions into a save dictionary: each element becomes
 * an entry with Name, Type and Value, and the entries are listed in order under a single "Value"
 * key.
 */
using System;
using System.Collections.Generic;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.Services
{
    public static class StructValueHelper
    {
        public static IDictionary<string, object> GetDictionary(IScriptTable table)
        {
            List<object> entries = new List<object>();
            foreach (IScriptTable element in table.ToList())
            {
                var elementValue = element;
                
                Dictionary<string, object> entry = new Dictionary<string, object>();
                entry.Add("Name", elementValue["Name"].ToValue());
                entry.Add("Type", elementValue["Type"].ToValue());
                string keyString = string.Empty;
                // A field's value is read from its "Value" key when present, otherwise from
                // "Default".
                if (elementValue.ContainsKey("Value"))
                {
                    keyString = "Value";
                }
                else
                {
                    keyString = "Default";
                }
                // An IValueContainer is stored as is; any other value is cast to
                // IDictionarySerializer and only the "Value" entry of its save dictionary is kept,
                // so a value of neither kind makes the cast throw.
                if (elementValue[keyString].ToValue() is IValueContainer)
                {
                    entry.Add("Value", elementValue[keyString].ToValue());
                }
                else
                {
                    var v = elementValue[keyString].ToValue();
                    entry.Add("Value", ((IDictionarySerializer)v).GetSaveDictionary()["Value"]);
                }
                entries.Add(entry);
            }

            Dictionary<string, object> result = new Dictionary<string, object>
            {
                { "Value", entries }
            };

            return result;
        }
    }
}
