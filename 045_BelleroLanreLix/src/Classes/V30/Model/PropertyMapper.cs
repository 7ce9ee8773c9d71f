/*
 * Holds old-to-new property names for one object type.
 */
using System.Collections.Generic;

namespace Bellero.LanreLix.Classes.V30.Model
{
    internal class PropertyMapper
    {
        public string ObjectType { get; set; }

        private Dictionary<string, string> Mappings { get; set; }

        public PropertyMapper()
        {
            Mappings = new Dictionary<string, string>();
        }

        /// <summary>
        /// The first mapping for an old name is kept; later calls with the same old name are
        /// ignored.
        /// </summary>
        public void AddMapping(string oldName, string newName)
        {
            if (!Mappings.ContainsKey(oldName))
            {
                Mappings.Add(oldName, newName);
            }
        }

        /// <summary>
        /// Returns null when nothing is mapped or the name is unknown; a null oldName throws only
        /// once the table has entries.
        /// </summary>
        public string GetMappedName(string oldName)
        {
            if (Mappings == null || Mappings.Count == 0)
            {
                return null;
            }
            if (Mappings.ContainsKey(oldName))
            {
                return Mappings[oldName];
            }
            return null;
        }
    }
}
