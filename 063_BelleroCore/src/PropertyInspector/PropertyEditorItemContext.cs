using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain.Core.PropertySystem;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>
    /// What an editor of the property inspector edits: one property (by its dotted full name) of the selected objects,
    /// and how a new value is committed (the property inspector that shows the editor sets <see cref="CommitValueAsync"/>).
    /// </summary>
    public class PropertyEditorItemContext
    {
        public PropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects)
        {
            Name = name;
            FullName = fullName ?? throw new ArgumentNullException(nameof(fullName));
            Type = type;
            PropertyObjects = propertyObjects ?? new List<PropertyObject>();
        }

        public PropertyEditorItemContext(string name, string fullName, string type, IList<PropertyObject> propertyObjects, PropertyDefinition primaryPropertyDefinition)
            : this(name, fullName, type, propertyObjects)
        {
            PrimaryPropertyDefinition = primaryPropertyDefinition;
        }

        public string Name { get; }

        /// <summary>The dotted path of the property in its object ("Scripts.ScriptMode").</summary>
        public string FullName { get; }

        /// <summary>The type name of the property's value.</summary>
        public string Type { get; }

        /// <summary>The objects whose property the editor edits.</summary>
        public IList<PropertyObject> PropertyObjects { get; }

        /// <summary>Commits a new value of the property (a value, or a patch of the object).</summary>
        public Func<object, Task> CommitValueAsync { get; set; }

        /// <summary>The definitions of the property in the selected objects, in the order of <see cref="PropertyObjects"/>.</summary>
        public IList<PropertyDefinition> PropertyDefinitions { get; set; } = new List<PropertyDefinition>();

        /// <summary>The property's definition in the first selected object; null when it has none.</summary>
        public PropertyDefinition GetPrimaryPropertyDefinition() => PropertyDefinitions.Count > 0 ? PropertyDefinitions[0] : null;
        /// <summary>The control the property's definition names for showing it; null for the editor of its type.</summary>
        public string PresentationType { get; set; }

        /// <summary>The definition of the property in the first selected object.</summary>
        public PropertyDefinition PrimaryPropertyDefinition { get; }

        /// <summary>Whether the editor can show the property of <paramref name="propertyObject"/>; the context reads what it needs of the object.</summary>
        public bool CheckAndPrepareForObject(PropertyObject propertyObject, PropertyEditorContext editorContext, bool primaryObject) =>
            CheckAndPrepareForObjectOverride(propertyObject, editorContext, primaryObject);

        protected virtual bool CheckAndPrepareForObjectOverride(PropertyObject propertyObject, PropertyEditorContext editorContext, bool primaryObject) => true;
    }

    /// <summary>What the property inspector edits at once: the selected objects.</summary>
    public class PropertyEditorContext
    {
        public PropertyEditorContext(IList<PropertyObject> propertyObjects)
        {
            PropertyObjects = propertyObjects ?? new List<PropertyObject>();
        }

        public IList<PropertyObject> PropertyObjects { get; }
    }
}
