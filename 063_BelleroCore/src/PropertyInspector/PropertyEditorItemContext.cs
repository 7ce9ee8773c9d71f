using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.Localization;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ValidationSystem;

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
        public string Type { get; private set; }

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

        /// <summary>The property's value in the first selected object.</summary>
        public object Value => PropertyObjects.Count > 0 ? PropertyObjects[0].GetValue(FullName) : null;

        /// <summary>The validation findings of the selected objects.</summary>
        public ObjectValidationModelCollection Errors { get; set; }

        /// <summary>The key of the property's description.</summary>
        public string DescriptionLocalizationKey { get; set; }

        /// <summary>The key of the description the other brand shows; empty for the same one.</summary>
        public string AltDescriptionLocalizationKey { get; set; }

        /// <summary>The texts of the property's shown name.</summary>
        public ILocalizationTextProvider LocalizationProvider { get; set; }

        /// <summary>The kind of value the editor edits, as a context that knows it sets it; <see cref="Domain.Core.Common.PrimitiveType.Unknown"/> else.</summary>
        public PrimitiveType PrimitiveType { get; protected set; }

        /// <summary>Edits the property as a value of <paramref name="type"/> (the kind the objects' values turned out to be).</summary>
        protected void SetType(string type) => Type = type;
    }

    /// <summary>What the property inspector edits at once: the selected objects, their store and screen.</summary>
    public class PropertyEditorContext
    {
        public PropertyEditorContext(IList<PropertyObject> propertyObjects)
        {
            PropertyObjects = propertyObjects ?? new List<PropertyObject>();
        }

        public PropertyEditorContext(IList<PropertyObject> propertyObjects, StoreInfo storeInfo, Guid? screenId, ILocalizationTextProvider localizationProvider)
            : this(propertyObjects)
        {
            StoreInfo = storeInfo;
            ScreenId = screenId;
            LocalizationProvider = localizationProvider;
        }

        public IList<PropertyObject> PropertyObjects { get; }

        public StoreInfo StoreInfo { get; }

        public Guid? ScreenId { get; }

        public ILocalizationTextProvider LocalizationProvider { get; }

        /// <summary>The editors of the current editor's own properties; null for the default editors.</summary>
        public IPropertyEditorProvider CustomEditorProvider { get; set; }

        /// <summary>The first of the edited objects (the one whose values the editors show first).</summary>
        public PropertyObject PrimaryObject => PropertyObjects.FirstOrDefault();
    }
}
