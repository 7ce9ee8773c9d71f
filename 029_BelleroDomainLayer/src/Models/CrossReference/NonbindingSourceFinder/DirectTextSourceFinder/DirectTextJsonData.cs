/*
 * Describes the shape of the direct-text configuration: a list of scope entries, each with a
 * ScopeType and, per object Type, the property names to search. DirectTextInvariableSourceFinder
 * reads the "Variable" entry and compares Type with a variable's type name.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    public class DirectTextJsonData
    {
        public IList<DirectText> DirectText { get; set; }
    }
    public class DirectText
    {
        public IList<PropertyObject> PropertyObject { get; set; }

        public string ScopeType { get; set; }
    }
    public class PropertyObject
    {
        public IList<Property> Properties { get; set; }

        public string Type { get; set; }
    }
    public class Property
    {
        public string PropertyName { get; set; }
    }
}
