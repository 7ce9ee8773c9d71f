using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Domain.Core.PropertySystem
{
    /// <summary>The member property definitions of a struct property, by place and by name.</summary>
    public class PropertyDefinitionCollection : ReadOnlyCollection<PropertyDefinition>
    {
        public PropertyDefinitionCollection(IList<PropertyDefinition> definitions)
            : base(definitions)
        {
        }

        /// <summary>The member <paramref name="propertyName"/>; null when there is none.</summary>
        public PropertyDefinition this[string propertyName] => this.FirstOrDefault(definition => definition.PropertyName == propertyName);
    }
}
