using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Core.Scripting
{
    /// <summary>The definitions of the script blocks, as the parts that own them add them: by kind, then by name.</summary>
    public class ScriptDefinitionStore : IScriptDefinitionStore
    {
        private readonly List<ScriptBlockDefinition> _definitions = new List<ScriptBlockDefinition>();

        /// <summary>A store that holds the blocks the designer's editors name (<see cref="ScriptBlockKinds"/>).</summary>
        public ScriptDefinitionStore()
        {
            _definitions.AddRange(ScriptBlockKinds.CreateDefinitions());
        }

        /// <summary>Adds <paramref name="definition"/>, in place of one of the same kind and name.</summary>
        public void AddScriptDefinition(ScriptBlockDefinition definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }

            lock (_definitions)
            {
                _definitions.RemoveAll(d => d.Type == definition.Type && d.Name == definition.Name);
                _definitions.Add(definition);
            }
        }

        public ScriptBlockDefinition GetScriptDefinition(ScriptBlockType type, string scriptTypeName)
        {
            lock (_definitions)
            {
                return _definitions.FirstOrDefault(d => d.Type == type && d.Name == scriptTypeName);
            }
        }

        public IEnumerable<ScriptBlockDefinition> GetScriptDefinitions(ScriptBlockType type)
        {
            lock (_definitions)
            {
                return _definitions.Where(d => d.Type == type).ToList();
            }
        }
    }
}
