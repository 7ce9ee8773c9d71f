namespace Bellero.PropertyInspector.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Models.Language;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Language;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;
    using WPFLocalizeExtension.Engine;
    using WPFLocalizeExtension.Extensions;

    /// <summary>
    /// Custom enum view model
    /// </summary>
    /// <seealso cref="Bellero.PropertyInspector.ViewModels.AbstractPropertyViewModel" />
    public sealed class CustomEnumViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// The custom enum property constant for Data format
        /// </summary>
        private const string DataFormat = "DataFormat";

        /// <summary>
        /// The custom enum property constant for disable
        /// </summary>
        private const string Disable = "Disable";

        /// <summary>
        /// The custom enum property constant for enable
        /// </summary>
        private const string Enable = "Enable";

        /// <summary>
        /// The custom enum property constant for LanguageID
        /// </summary>
        private const string LanguageID = "LanguageID";

        /// <summary>
        /// The custom enum property constant for Security setting
        /// </summary>
        private const string SecuritySetting = "SecuritySetting";

        /// <summary>
        /// The custom enum property constant for Transport protocol
        /// </summary>
        private const string TransportProtocol = "TransportProtocol";

        /// <summary>
        /// The custom enum property constant for UA binary
        /// </summary>
        private const string UABinary = "UA Binary";

        /// <summary>
        /// The custom enum property constant for UA TCP
        /// </summary>
        private const string UATCP = "UA TCP";

        /// <summary>
        /// The combo box selected item
        /// </summary>
        private string comboBoxSelectedItem;

        /// <summary>
        /// The custom items property
        /// </summary>
        private ObservableCollection<string> customItems;

        /// <summary>
        /// The language regions
        /// </summary>
        private IList<ILanguageRegion> languages;

        /// <summary>
        /// The language service property
        /// </summary>
        private ILanguageService languageService;

        /// <summary>
        /// The property
        /// </summary>
        private IProperty property;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomEnumViewModel" /> class.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="undoGroup">The undo group.</param>
        /// <param name="graphicObj">The graphic object.</param>
        /// <param name="focusManager">The focus manager.</param>
        /// <param name="factoryAggregator">The factory aggregator.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="propertyMarkerContainer">The property marker container.</param>
        /// <param name="unityContainer">The unity container.</param>
        public CustomEnumViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // Kept in its own field so the selection and setup logic can read the property name
            // before the base class state is needed.
            this.property = property;
            this.ComboBoxSelectionChangedCommand = new DelegateCommand<object>(this.ComboBoxSelectionChanged);

            // The language regions are fetched once here; they are not refreshed when the UI
            // language changes.
            this.languageService = unityContainer.Resolve<ILanguageService>();
            this.languages = this.languageService.GetLanguageRegions();
            // Runs before the localization handler is attached, so the first item list is built
            // from the texts of the current UI culture.
            this.SetInitialPropertyValue();
            // This handler is on a static singleton and keeps this instance alive until Dispose
            // removes it.
            LocalizeDictionary.Instance.PropertyChanged += this.UILocalization_Changed;
        }

        /// <summary>
        /// Handles the Changed event of the UILocalization control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Security setting
            if (this.Property.Name.Equals(CustomEnumViewModel.SecuritySetting))
            {
                // The Enable and Disable texts are localized, so a language change rebuilds the
                // item list and re-selects by the stored boolean; the old texts would no longer
                // match.
                this.SetInitialPropertyValue();
            }
        }

        /// <summary>
        /// Gets or sets the combo box selected item.
        /// </summary>
        /// <value>
        /// The combo box selected item.
        /// </value>
        public string ComboBoxSelectedItem
        {
            get { return this.comboBoxSelectedItem; }
            set { this.SetProperty(ref this.comboBoxSelectedItem, value); }
        }

        /// <summary>
        /// Gets or sets the selection changed command.
        /// </summary>
        /// <value>
        /// The selection changed command.
        /// </value>
        public DelegateCommand<object> ComboBoxSelectionChangedCommand { get; set; }

        /// <summary>
        /// Gets or sets the custom items.
        /// </summary>
        /// <value>
        /// The custom items.
        /// </value>
        public ObservableCollection<string> CustomItems
        {
            get
            {
                return this.customItems;
            }

            set
            {
                this.SetProperty(ref this.customItems, value);
            }
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public override object Data
        {
            get
            {
                var valueContainer = this.Property.Value as IValueContainer;
                return valueContainer?.Data;
            }

            set
            {
                // An equal value returns early, so no undo entry or change notification is made
                // for a repeated selection.
                if (!Equals(this.Data, value))
                {
                    var oldValue = PropertyHelper.GetPropertyValue(this.Data, this.Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, this.Type);

                    // The editor value and the graphic object are updated before the null check on
                    // Property below, so the graphic still changes when Property is null.
                    this.UpdatePropertyAndValue(newValue);
                    this.GraphicObject?.SetPropertyValue(this.Property, newValue);

                    if (this.Property == null)
                    {
                        return;
                    }

                    if (this.UndoGroup != null)
                    {
                        if (this.FocusManager?.UpdateUndoStack != null)
                        {
                            // When the focus manager provides its own undo hook, it records the
                            // change and no command is pushed here.
                            this.FocusManager.UpdateUndoStack(this.GraphicObject, this.Property.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            var cmd = new CommonUpdatePropertyCommand(
                                this.GraphicObject,
                                this.Property,
                                this.Property.GetFullName(),
                                oldValue.GetValueData(),
                                newValue.GetValueData(),
                                this.FocusManager);
                            this.UndoGroup.Push(cmd, false, false);
                        }
                    }

                    // The property value is written after the undo entry is made, so the entry is
                    // built from the old value read at the start.
                    this.Property.Value = newValue;

                    if (this.Property.Parent != null)
                    {
                        // A child of a struct reports the change under its parent's name with a
                        // "P_" prefix, so the parent row refreshes instead of the child.
                        var info = new PropertyChangedEventArgs("P_" + this.Property.Parent.Name);
                        this.OnPropertyModified(info);
                        this.IsChecked = true;
                    }
                    else
                    {
                        this.IsChecked = false;
                        this.OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the disable text.
        /// </summary>
        /// <value>
        /// The disable text.
        /// </value>
        public string DisableText
        {
            get
            {
                return LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + "IDS_EQ_WRITECOMMAND_DISABLE", null, null);
            }
        }

        /// <summary>
        /// Gets the enable text.
        /// </summary>
        /// <value>
        /// The enable text.
        /// </value>
        public string EnableText
        {
            get
            {
                return LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.PropertyInspectorLocalizationAssembly + "PI_ENABLE", null, null);
            }
        }

        /// <summary>
        /// Gets the errors.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Collection of Errors.</returns>
        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == "ComboBoxSelectedItem")
            {
                // The dotted path is built from the root down, skipping levels whose parent is a
                // StructList. For a chain Root > Font > Size this gives "Root.Font.Size".
                var fullName = this.Property.AncestorsAndSelf()
                                .Where(x => (x.Parent?.Type ?? string.Empty) != "StructList")
                                .Select(x => x.Name).Aggregate((s, ss) => ss + "." + s).TrimStart(".".ToCharArray());
                // Returns null when the target object does not report data errors.
                return (this.TargetObject as System.ComponentModel.INotifyDataErrorInfo)?.GetErrors(fullName);
            }

            return null;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.ComboBoxSelectionChangedCommand = null;
            // Notifies bindings that the command is now null, so the view drops its reference to
            // it.
            base.OnPropertyChanged(nameof(this.ComboBoxSelectionChangedCommand));
            this.languages = null;
            this.languageService = null;

            // Detaches from the static localization singleton; without this, the disposed instance
            // would keep receiving language changes.
            LocalizeDictionary.Instance.PropertyChanged -= this.UILocalization_Changed;
        }

        /// <summary>
        /// Called on base class property changes. For undo & redo use
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            // Any base property change, including undo and redo, also refreshes Data and the
            // selection so the combo box shows the restored value.
            if (this.property?.Name == CustomEnumViewModel.SecuritySetting)
            {
                this.comboBoxSelectedItem = this.Data?.ToString()?.ToLower(CultureInfo.InvariantCulture) == "false" ? this.DisableText : this.EnableText;
            }

            base.OnPropertyChanged(() => this.Data);
            base.OnPropertyChanged(() => this.ComboBoxSelectedItem);
        }

        /// <summary>
        /// Combo box selection changed
        /// </summary>
        /// <param name="args">Selection args</param>
        private void ComboBoxSelectionChanged(object args)
        {
            // A null command means the instance is disposed, and late selection events from the
            // view are ignored.
            if (this.ComboBoxSelectionChangedCommand == null)
            {
                return;
            }

            if (this.property.Name == CustomEnumViewModel.SecuritySetting)
            {
                // Null is seen while the item list is being rebuilt, and it must not be written as
                // a value.
                if (this.comboBoxSelectedItem == null)
                {
                    return;
                }

                // Compared against the localized text, so only the exact current Disable text maps
                // to false and any other selection maps to true.
                if (this.comboBoxSelectedItem == this.DisableText)
                {
                    this.Data = false;
                }
                else
                {
                    this.Data = true;
                }
            } 
        }

        /// <summary>
        /// Set initial value to property & list
        /// </summary>
        private void SetInitialPropertyValue()
        {
            switch (this.property?.Name)
            {
                // Security setting
                case CustomEnumViewModel.SecuritySetting:
                    this.CustomItems = new ObservableCollection<string>();
                    this.CustomItems.Add(this.EnableText);
                    this.CustomItems.Add(this.DisableText);

                    // The stored value is compared case-insensitively as text, so both a boolean
                    // false and the string "False" select Disable. Null or any other value selects
                    // Enable.
                    if (this.Data?.ToString()?.ToLower(CultureInfo.InvariantCulture) == "false")
                    {
                        this.ComboBoxSelectedItem = this.DisableText;
                    }
                    else
                    {
                        this.ComboBoxSelectedItem = this.EnableText;
                    }

                    break;

                // Transport protocol
                case CustomEnumViewModel.TransportProtocol:
                    this.CustomItems = new ObservableCollection<string>();
                    this.CustomItems.Add(CustomEnumViewModel.UATCP);
                    this.ComboBoxSelectedItem = CustomEnumViewModel.UATCP;
                    // Each of these properties has a single fixed choice, and it is also written
                    // to Data. Data only records undo when the value differs, so later calls add
                    // no entry.
                    this.Data = CustomEnumViewModel.UATCP;
                    break;
                case CustomEnumViewModel.DataFormat:
                    this.CustomItems = new ObservableCollection<string>();
                    this.CustomItems.Add(CustomEnumViewModel.UABinary);
                    this.ComboBoxSelectedItem = CustomEnumViewModel.UABinary;
                    this.Data = CustomEnumViewModel.UABinary;
                    break;
                default:
                    break;
            }
        }
    }
}
