/*
 * Turns a script table of struct values into a save dictionary whose single "Value" key holds a
 * list of each element's own save dictionary.
 */
using System.Collections.Generic;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.Services
{
    public static class StructListValueHelper
    {
        public static IDictionary<string, object> GetDictionary(IScriptTable table)
        {
            List<IDictionary<string, object>> list = new List<IDictionary<string, object>>();
            
            foreach (IScriptTable element in table.ToList())
            {
                // Nested tables are skipped, and so are values not implementing
                // IDictionarySerializer; an empty table still yields a "Value" key with an empty
                // list.
                if (element.IsTable()) continue;
                
                var elementValue = element.ToValue();
                var dictionarySerializer = elementValue as IDictionarySerializer;
                if (dictionarySerializer == null) continue;
                list.Add(dictionarySerializer.GetSaveDictionary());
            }

            Dictionary<string, object> dictionary = new Dictionary<string, object>
            {
                ["Value"] = list
            };

            return dictionary;
        }
    }
}
