using System;
using System.Collections.Generic;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>
    /// The property definitions of the kinds of objects, as the parts that own the kinds add them: by kind and
    /// variant, each top-level property by its name and a member by its full name.
    /// </summary>
    public class PropertyDefinitionStore : IPropertyDefinitionStore
    {
        private readonly Dictionary<(ObjectType, string), Dictionary<string, PropertyDefinition>> _definitions =
            new Dictionary<(ObjectType, string), Dictionary<string, PropertyDefinition>>();

        /// <summary>Adds the top-level property <paramref name="definition"/> (with its members) of objects of <paramref name="objectType"/>.</summary>
        public void AddPropertyDefinition(ObjectType objectType, string subType, PropertyDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            lock (_definitions)
            {
                var key = (objectType, subType ?? string.Empty);
                if (!_definitions.TryGetValue(key, out var definitions))
                {
                    _definitions[key] = definitions = new Dictionary<string, PropertyDefinition>(StringComparer.Ordinal);
                }

                definitions[definition.PropertyName] = definition;
            }
        }

        public PropertyDefinition GetPropertyDefinition(ObjectType objectType, string subType, string propertyName, StoreInfo storeInfo = null)
        {
            var definitions = GetPropertyDefinitions(objectType, subType, storeInfo);
            PropertyDefinition definition = null;
            foreach (var name in propertyName.EnumeratePropertyNames())
            {
                if (definition == null)
                {
                    if (!definitions.TryGetValue(name, out definition))
                    {
                        return null;
                    }
                }
                else
                {
                    definition = FindChild(definition, name);
                    if (definition == null)
                    {
                        return null;
                    }
                }
            }

            return definition;
        }

        /// <summary>The top-level definitions of the kind; those of the kind without variant when the variant has none of its own.</summary>
        public IReadOnlyDictionary<string, PropertyDefinition> GetPropertyDefinitions(ObjectType objectType, string subType, StoreInfo storeInfo)
        {
            lock (_definitions)
            {
                if (_definitions.TryGetValue((objectType, subType ?? string.Empty), out var definitions) ||
                    _definitions.TryGetValue((objectType, string.Empty), out definitions))
                {
                    return new Dictionary<string, PropertyDefinition>(definitions);
                }
            }

            return new Dictionary<string, PropertyDefinition>();
        }

        private static PropertyDefinition FindChild(PropertyDefinition definition, string name)
        {
            foreach (var child in definition.Children)
            {
                if (child.PropertyName == name)
                {
                    return child;
                }
            }

            return null;
        }
    }
}
