using Domain.Core.PropertySystem;
using Newtonsoft.Json;

namespace Domain.Core.Scripting
{
    /// <summary>One property that a block's definition gives the block (<see cref="ScriptBlockDefinition.Properties"/>), with its value; it is saved and copied with the block.</summary>
    public class ScriptBlockProperty : ISingleValueProperty
    {
        private ScriptBlock _block;

        public string Name { get; set; }

        /// <summary>The definition's type name of the value.</summary>
        public string Type { get; set; }

        public object Value { get; set; }

        [JsonIgnore]
        public string FullName => Name;

        [JsonIgnore]
        public IProperty Parent => null;

        [JsonIgnore]
        public PropertyObject ParentPropertyObject => _block;

        public object GetValue() => Value;

        internal void SetBlock(ScriptBlock block) => _block = block;
    }
}
