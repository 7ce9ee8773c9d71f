using System.Collections.Generic;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>What the property system knows of one property of a kind of object.</summary>
    public class PropertyDefinition
    {
        public string PropertyName { get; set; }

        /// <summary>The key of the property's shown name; empty to show <see cref="PropertyName"/>.</summary>
        public string LocalizationKey { get; set; }

        /// <summary>For a list property: the index its first element is named by (0 or 1).</summary>
        public int ListStartIndex { get; set; }

        /// <summary>The tab the property is shown on; <see cref="FirstLevelCategory.None"/> to take its parent's.</summary>
        public FirstLevelCategory FirstLevelCategory { get; set; }

        /// <summary>The group within the tab; <see cref="SecondLevelCategory.None"/> to take its parent's.</summary>
        public SecondLevelCategory SecondLevelCategory { get; set; }

        /// <summary>The definition of the struct property this one is a member of; null for a top-level property.</summary>
        public PropertyDefinition Parent { get; private set; }

        /// <summary>The member properties of a struct property.</summary>
        public PropertyDefinitionCollection Children => new PropertyDefinitionCollection(_children);

        private readonly List<PropertyDefinition> _children = new List<PropertyDefinition>();

        public void AddChild(PropertyDefinition child)
        {
            child.Parent = this;
            _children.Add(child);
        }

        /// <summary>The name of the property's value type: a primitive type, an enum's name or a kind such as "ScriptBlock".</summary>
        public string PropertyType { get; set; }

        /// <summary>The key of the editor that shows the property; empty for the editor of its type.</summary>
        public string PresentationType { get; set; }

        /// <summary>The dotted name of the property from its object ("Range.Min").</summary>
        public string PropertyFullName => Parent == null ? PropertyName : Parent.PropertyFullName.AppendPropertyName(PropertyName);

        /// <summary>Whether the property is shown on each object of the kind (a block in the block editor).</summary>
        public bool ShowAtInstance { get; set; }

        /// <summary>The validations of the property's value.</summary>
        public IList<ValidationInfo> ValidationInfo { get; set; } = new List<ValidationInfo>();

        /// <summary>The kinds of binding the property can take.</summary>
        public Domain.Core.BindingSystem.BindingTypeCollection SupportedBindingSources { get; set; } = new Domain.Core.BindingSystem.BindingTypeCollection();

        /// <summary>The conditions on the object's values that show, hide, lock or narrow the property's editor.</summary>
        public IList<Domain.Core.ValidationSystem.PropertyCondition> Conditions { get; set; } = new List<Domain.Core.ValidationSystem.PropertyCondition>();

        /// <summary>The value the property holds on a new object of the kind.</summary>
        public object DefaultValue { get; set; }
    }

    /// <summary>The property definitions of the kinds of objects of a store.</summary>
    public interface IPropertyDefinitionStore
    {
        /// <summary>The definition of <paramref name="propertyName"/> of objects of <paramref name="objectType"/>; null when there is none.</summary>
        PropertyDefinition GetPropertyDefinition(ObjectType objectType, string subType, string propertyName, StoreInfo storeInfo = null);

        /// <summary>The definitions of the properties of objects of <paramref name="objectType"/>, by property name.</summary>
        IReadOnlyDictionary<string, PropertyDefinition> GetPropertyDefinitions(ObjectType objectType, string subType, StoreInfo storeInfo);
    }
}
