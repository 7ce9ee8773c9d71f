/*
 * Records parent names with their types, either one at a time or from a dictionary, and then maps
 * an old property name by parent name or by parent type.
 */
using System.Collections.Generic;

namespace Bellero.LanreLix.Interfaces.V30
{
    interface IPropertyMapperService
    {
        void AddPropertyParent(string parentName, string type);
        void AddPropertyParents(Dictionary<string, string> parents);
        string GetMappedPropertyByParentName(string parentName, string oldPropertyName);
        string GetMappedPropertyByParentType(string parentType, string oldPropertyName);
        string GetParentTypeByName(string parentName);
    }
}
