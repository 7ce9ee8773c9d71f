using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Core.PropertySystem
{
    /// <summary>An enumerated kind of value (the kinds of converters, the fonts of the panel...): its name and the values it takes.</summary>
    public class EnumDefinition
    {
        public EnumDefinition(string name, IEnumerable<EnumValueDefinition> valueDefinitions)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            ValueDefinitions = (valueDefinitions ?? throw new ArgumentNullException(nameof(valueDefinitions))).ToList().AsReadOnly();
        }

        public string Name { get; }

        /// <summary>The values in the order they are offered.</summary>
        public IList<EnumValueDefinition> ValueDefinitions { get; }
    }

    /// <summary>The enumerated kinds of values of the property system, by name.</summary>
    public interface IEnumDefinitionStore
    {
        /// <summary>The kind named <paramref name="name"/>; null when no part added one of that name.</summary>
        EnumDefinition GetEnumDefinition(string name);
    }

    /// <summary>The enumerated kinds of values, as the parts that own them add them.</summary>
    public class EnumDefinitionStore : IEnumDefinitionStore
    {
        private readonly Dictionary<string, EnumDefinition> _definitions = new Dictionary<string, EnumDefinition>(StringComparer.Ordinal);

        public EnumDefinitionStore(IEnumerable<EnumDefinition> definitions)
        {
            foreach (var definition in definitions)
            {
                AddEnumDefinition(definition);
            }
        }

        public void AddEnumDefinition(EnumDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            lock (_definitions)
            {
                _definitions[definition.Name] = definition;
            }
        }

        public EnumDefinition GetEnumDefinition(string name)
        {
            lock (_definitions)
            {
                return name != null && _definitions.TryGetValue(name, out var definition) ? definition : null;
            }
        }
    }
}
