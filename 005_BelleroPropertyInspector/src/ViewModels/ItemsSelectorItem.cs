namespace Bellero.PropertyInspector.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.PropertyInspector.Helper;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// View model for a property in a <see cref="ItemsSelectorViewModel"/>.
    /// </summary>
    public sealed class ItemsSelectorItem : BindableBase
    {
        /// <summary>
        /// Is-selected flag.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemsSelectorItem"/> class.
        /// </summary>
        /// <param name="value">List property value.</param>
        public ItemsSelectorItem(IPropertyCollectionValue value)
        {
            this._isSelected = false;
            this.Value = value;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string propertyStringName = this.Value["Name"]?.ToString();
                // A null name reaches ContainsKey, which throws for a dictionary key; entries must
                // therefore carry a name.
                if (PropertyNameLocalizationHelper.PropertyNameLocalizationDictionary.ContainsKey(propertyStringName))
                {
                    // Falls back to the raw name when the localization lookup yields nothing.
                    return LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + PropertyNameLocalizationHelper.PropertyNameLocalizationDictionary[propertyStringName]) ?? propertyStringName;
                }
                else
                {
                    return propertyStringName;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value whether this is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                this.SetProperty(ref this._isSelected, value);
            }
        }

        /// <summary>
        /// Gets the value property.
        /// </summary>
        public IPropertyCollectionValue Value { get; }
    }
}
