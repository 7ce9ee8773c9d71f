using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// How the property inspector shows one property: its category, presentation, texts, binding
    /// abilities and the conditions it takes part in. Children describe the members of a struct
    /// property.
    /// </summary>
    public class PropertyInspectorMetadata : IBindingInfo, IConditionalPropertyInfo, INotifyPropertyChanged
    {
        private bool isFavorite;

        public event PropertyChangedEventHandler PropertyChanged;

        public int CategoryID { get; set; }

        /// <summary>
        /// Name of the editor that shows the property; null for the editor of its value type.
        /// </summary>
        public string PresentationType { get; set; }

        public string PropertyResourceKey { get; set; }

        public string PropertyDescriptionKey { get; set; }

        /// <summary>
        /// Resource key of the children's names, for list items that share one.
        /// </summary>
        public string ChildPropertyResourceKey { get; set; }

        public LocalizationType? LocalizationType { get; set; }

        public string LocalizationResourcePath { get; set; }

        public string ElementName { get; set; }

        public bool IsBindingSource { get; set; }

        public bool IsBindingTarget { get; set; }

        /// <summary>
        /// Comma separated binding markers the property accepts; empty for all.
        /// </summary>
        public string SupportedBindingTypes { get; set; }

        public string ConditionChangeParticipantPath { get; set; }

        public IConditionExecutor ConditionExecutor { get; set; }

        public bool IsConditionalDeterminer { get; set; }

        public bool IsConditionImpacted { get; set; }

        public string PropertyUniqueIdentifier { get; set; }

        public bool IsPropertyInputEnabledDefaultValue { get; set; } = true;

        public bool IsPropertyVisibleDefaultValue { get; set; } = true;

        public Func<ISelectedObjectViewModel, IConditionParticipant> CustomPropertyViewModelProviderFunction { get; set; }

        public ICustomDataTemplateProvider CustomDataTemplateProvider { get; set; }

        public Dictionary<string, PropertyInspectorMetadata> Children { get; set; }

        /// <summary>
        /// Raises PropertyChanged, so the inspector can store the user's favorites.
        /// </summary>
        public bool IsFavorite
        {
            get { return isFavorite; }
            set
            {
                if (isFavorite != value)
                {
                    isFavorite = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsFavorite)));
                }
            }
        }
        public PropertyInspectorMetadata()
        {
        }

        /// <summary>A copy of <paramref name="other"/> (its children shared), for a child that changes some of it.</summary>
        public PropertyInspectorMetadata(PropertyInspectorMetadata other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            CategoryID = other.CategoryID;
            PresentationType = other.PresentationType;
            PropertyResourceKey = other.PropertyResourceKey;
            PropertyDescriptionKey = other.PropertyDescriptionKey;
            ChildPropertyResourceKey = other.ChildPropertyResourceKey;
            LocalizationType = other.LocalizationType;
            LocalizationResourcePath = other.LocalizationResourcePath;
            ElementName = other.ElementName;
            IsBindingSource = other.IsBindingSource;
            IsBindingTarget = other.IsBindingTarget;
            SupportedBindingTypes = other.SupportedBindingTypes;
            ConditionChangeParticipantPath = other.ConditionChangeParticipantPath;
            ConditionExecutor = other.ConditionExecutor;
            IsConditionalDeterminer = other.IsConditionalDeterminer;
            IsConditionImpacted = other.IsConditionImpacted;
            PropertyUniqueIdentifier = other.PropertyUniqueIdentifier;
            IsPropertyInputEnabledDefaultValue = other.IsPropertyInputEnabledDefaultValue;
            IsPropertyVisibleDefaultValue = other.IsPropertyVisibleDefaultValue;
            CustomPropertyViewModelProviderFunction = other.CustomPropertyViewModelProviderFunction;
            CustomDataTemplateProvider = other.CustomDataTemplateProvider;
            Children = other.Children;
            isFavorite = other.isFavorite;
            Minimum = other.Minimum;
            Maximum = other.Maximum;
            DefaultColumns = other.DefaultColumns;
            BrushPresentationController = other.BrushPresentationController;
        }

        /// <summary>The smallest value an integer property takes.</summary>
        public int Minimum { get; set; }

        /// <summary>The largest value an integer property takes.</summary>
        public int Maximum { get; set; }

        /// <summary>The names of the columns a column selection starts with, separated by commas.</summary>
        public string DefaultColumns { get; set; }

        /// <summary>The brush editors a brush property shows, separated by commas.</summary>
        public string BrushPresentationController { get; set; }
    }
}
