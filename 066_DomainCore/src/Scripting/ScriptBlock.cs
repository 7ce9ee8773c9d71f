using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.PropertySystem;

namespace Domain.Core.Scripting
{
    /// <summary>One block of a block script: its kind, the definition it is made from and where it stands in the editor.</summary>
    public class ScriptBlock : ScreenItemWithConnections
    {
        /// <summary>The kind of block.</summary>
        public ScriptBlockType ScriptObjectType { get; set; }

        /// <summary>The name of the definition of the block within its kind.</summary>
        public string ScriptTypeName { get; set; }

        /// <summary>The screen whose script holds the block; <see cref="ScriptBlockHelper.GlobalScriptId"/> for the global script.</summary>
        public Guid? ScreenUniqueId { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public string Comment { get; set; }

        public bool ShowComment { get; set; }

        /// <summary>The stacking order of the block in the editor.</summary>
        public int ZIndex { get; set; }

        /// <summary>The properties that the block's definition gives it, with their values, in the definition's order.</summary>
        public List<ScriptBlockProperty> Properties
        {
            get
            {
                // A copy or a read block holds the properties of its own: they name it as theirs.
                _properties.ForEach(property => property.SetBlock(this));
                return _properties;
            }
            set => _properties = value ?? new List<ScriptBlockProperty>();
        }

        private List<ScriptBlockProperty> _properties = new List<ScriptBlockProperty>();

        /// <summary>Whether the block stands in a script (a block made for a drag preview or not yet dropped does not).</summary>
        public bool IsAddedToSection() => ScreenUniqueId.HasValue;

        /// <summary>The block's name; its definition's name when it has none of its own.</summary>
        public string GetDisplayName() => string.IsNullOrEmpty(Name) ? ScriptTypeName : Name;

        protected override IEnumerable<(string Name, object Value)> EnumerateDefinedValues() => _properties.Select(property => (property.Name, property.Value));

        protected override bool TrySetDefinedValue(string name, object value)
        {
            var property = _properties.FirstOrDefault(p => p.Name == name);
            if (property == null)
            {
                return false;
            }

            property.Value = value;
            return true;
        }

        public override IProperty GetProperty(string fullName) => (IProperty)Properties.FirstOrDefault(property => property.Name == fullName) ?? base.GetProperty(fullName);
    }

    /// <summary>Which brands a script block is offered for.</summary>
    public enum ScriptAvailability
    {
        AllBrands,
        SupportedBrandOnly
    }

    /// <summary>The targets a script block runs on: an operating system and target types (empty for all).</summary>
    public class ScriptSupportedTargets
    {
        public string TargetOs { get; set; }

        public IList<string> TargetTypes { get; set; } = new List<string>();
    }

    /// <summary>Where a script block may be used: for which brands and targets.</summary>
    public class ScriptAvailabilityInfo
    {
        public ScriptAvailability Availability { get; set; }

        /// <summary>The one brand the block is offered for; empty for every brand.</summary>
        public string SupportedBrand { get; set; }

        /// <summary>The targets the block runs on; null for every target.</summary>
        public ScriptSupportedTargets SupportedTargets { get; set; }
    }

    /// <summary>What a kind of script block is: its name, text and look, and where it is available.</summary>
    public class ScriptBlockDefinition
    {
        public string Name { get; set; }

        public ScriptBlockType Type { get; set; }

        /// <summary>The key of the block's shown name; empty to show <see cref="Name"/>.</summary>
        public string LocalizationKey { get; set; }

        public string Label { get; set; }

        public string Color { get; set; }

        /// <summary>Null when the block is available everywhere.</summary>
        public ScriptAvailabilityInfo AvailabilityInfo { get; set; }

        /// <summary>Where blocks of this kind can be connected, by point index.</summary>
        public ConnectionPointCollection ConnectionPoints { get; set; } = new ConnectionPointCollection();

        /// <summary>What the block offers in the text script editor's tool chest.</summary>
        public SupportedSnippetCollection SupportedSnippets { get; set; } = new SupportedSnippetCollection();

        /// <summary>The key of the template that draws blocks of this kind; empty for the template of its kind.</summary>
        public string PresentationType { get; set; }

        /// <summary>The definitions of the block's properties, by full name.</summary>
        public Dictionary<string, PropertyDefinition> Properties { get; set; } = new Dictionary<string, PropertyDefinition>();

        /// <summary>How the block editor shows the block's properties, by property full name; a property without entry is shown plainly.</summary>
        public Dictionary<string, ScriptPropertyMetadata> PropertyMetadata { get; set; } = new Dictionary<string, ScriptPropertyMetadata>();
    }

    /// <summary>How the block editor shows one property of a block.</summary>
    public class ScriptPropertyMetadata
    {
        public bool? ShowPropertyName { get; set; }

        public double? Margin { get; set; }

        public string Unit { get; set; }

        public double? MaxWidth { get; set; }

        public double? MinWidth { get; set; }

        public bool? Wrap { get; set; }
    }

    /// <summary>The definitions of the script blocks.</summary>
    public interface IScriptDefinitionStore
    {
        /// <summary>The definition named <paramref name="scriptTypeName"/> of the kind <paramref name="type"/>; null when there is none.</summary>
        ScriptBlockDefinition GetScriptDefinition(ScriptBlockType type, string scriptTypeName);

        /// <summary>Every definition of the kind <paramref name="type"/>.</summary>
        IEnumerable<ScriptBlockDefinition> GetScriptDefinitions(ScriptBlockType type);
    }
}
