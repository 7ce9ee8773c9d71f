/*
 * Shows a boolean property as a two-entry combo box with localized Enable and Disable texts. Only
 * properties named Enable, PasswordManagement or PasswordComplexity get these items; any other
 * property gets none. The selected text becomes true when it equals the current Enable text. It
 * then passes through the overridable OnSelectionChanged(bool) hook and is written through the
 * Data setter, which updates the graphic object, the undo stack and the property. The initial
 * selection, and the one after a language change, are derived from the stored value's text.
 */
namespace Bellero.PropertyInspector.ViewModels
{
    #region - Usings -

    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.Infrastructure;
    using Constants = Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;

    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;

    using WPFLocalizeExtension.Extensions;

    using BRASANO.MiviTia.Interfaces.Internal;

    #endregion

    public class BoolToEnumViewModel : AbstractPropertyViewModel
    {
        #region "Constants"
        private const string Disable = "Disable";
        private const string Enable = "Enable";
        /// <summary>
        /// Names of the properties this view model fills a list for, compared against the
        /// property's Name.
        /// </summary>
        private const string PasswordComplexity = "PasswordComplexity";
        private const string PasswordManagement = "PasswordManagement";
        #endregion

        #region "Fields"
        private string comboBoxSelectedItem;
        private ObservableCollection<string> items;
        private IProperty property;
        /// <summary>
        /// Set while OnSelectionChanged(string) runs, so nested calls made during its writes are
        /// ignored.
        /// </summary>
        private bool reEntry;
        #endregion

        #region "Public Methods"
        public BoolToEnumViewModel(
        IProperty property,
        IUndoRedoGroup undoGroup,
        IPropertyObject graphicObj,
        IScreenFocusManager focusManager,
        IFactoryAggregator factoryAggregator,
        ITargetService targetService,
        Bellero.DomainLayer.Interface.Services.PropertyMarker.IPropertyMarkerContainer propertyMarkerContainer,
        IUnityContainer unityContainer)
        : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // Stored before SetInitialPropertyValue runs, because that method reads its name.
            this.property = property;
            ComboBoxSelectionChangedCommand = new DelegateCommand<object>(ComboBoxSelectionChanged);
            SetInitialPropertyValue();
        }

        #endregion

        #region "Properties"
        public string ComboBoxSelectedItem
        {
            get
            {
                return this.comboBoxSelectedItem;
            }

            set
            {
                this.SetProperty(ref this.comboBoxSelectedItem, value);
            }
        }

        public DelegateCommand<object> ComboBoxSelectionChangedCommand { get; set; }

        public override object Data
        {
            get
            {
                // Null when the property's value is not an IValueContainer.
                var container = this.Property.Value as IValueContainer;
                return container?.Data;
            }

            set
            {
                // Only a value equal to the current one is skipped; null is converted and written
                // like any other value.
                if (Equals(this.Data, value))
                {
                    return;
                }

                var oldValue = PropertyHelper.GetPropertyValue(this.Data, this.Type);
                var newValue = PropertyHelper.GetPropertyValue(value, this.Type);

                this.IsValueChangedFromPropertyInspector = true;
                this.UpdatePropertyAndValue(newValue);

                this.GraphicObject.SetPropertyValue(this.Property, newValue);

                // Undo is recorded whenever the view model has an UndoGroup. The focus manager's
                // callback is preferred; otherwise a command is pushed onto the group.
                if (this.UndoGroup != null)
                {
                    if (this.FocusManager?.UpdateUndoStack != null)
                    {
                        this.FocusManager.UpdateUndoStack(
                            this.GraphicObject,
                            this.Property?.GetFullName(),
                            oldValue,
                            newValue);
                    }
                    else
                    {
                        var command = new CommonUpdatePropertyCommand(
                            this.GraphicObject,
                            this.Property,
                            this.Property?.GetFullName(),
                            UndoRedoHelper.GetValueData(oldValue),
                            UndoRedoHelper.GetValueData(newValue),
                            this.FocusManager);

                        this.UndoGroup.Push(command);
                    }
                }

                this.Property.Value = newValue;
                // A nested property reports "P_" plus its parent's name and is marked checked; a
                // top-level property reports its own name and is unmarked.
                if (this.Property.Parent != null)
                {
                    string propertyName = "P_" + this.Property.Parent.Name;
                    this.OnPropertyModified(new PropertyChangedEventArgs(propertyName));
                    this.IsChecked = true;
                }
                else
                {
                    this.IsChecked = false;
                    this.OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
                }
            }
        }

        /// <summary>
        /// Looked up on each read, so item texts and the comparison in OnSelectionChanged follow
        /// the current UI language.
        /// </summary>
        public string DisableText
        {
            get
            {
                return LocExtension.GetLocalizedValue<string>(
                    Constants.Localization.PropertyInspectorLocalizationAssembly + "IDS_EQ_WRITECOMMAND_DISABLE",
                    null,
                    null);
            }
        }

        public string EnableText
        {
            get
            {
                return LocExtension.GetLocalizedValue<string>(
                    Constants.Localization.PropertyInspectorLocalizationAssembly + "PI_ENABLE",
                    null,
                    null);
            }
        }

        public ObservableCollection<string> Items
        {
            get
            {
                return this.items;
            }

            set
            {
                this.SetProperty(ref this.items, value);
            }
        }
        #endregion"Properties"

        #region "Public Methods"
        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == "ComboBoxSelectedItem")
            {
                // Builds the dotted path for the validation lookup. Entries whose parent is a
                // StructList are skipped, each later name goes in front, and leading dots are
                // trimmed.
                var fullName = Property.AncestorsAndSelf().Where(x => (x.Parent?.Type ?? string.Empty) != "StructList").Select(x => x.Name).Aggregate((s, ss) => ss + "." + s).TrimStart(".".ToCharArray());
                return (TargetObject as INotifyDataErrorInfo)?.GetErrors(fullName);
            }
            return null;
        }

        public override void UpdateItemsOnLanguageChange()
        {
            // Rebuilds both texts in the new language and reselects through the public setter so
            // the binding sees the change.
            this.UpdatePropertyValue();
        }
        #endregion

        #region "Events"
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Cleared so that ComboBoxSelectionChanged, which checks for a null command, ignores
            // any later calls.
            this.ComboBoxSelectionChangedCommand = null;

            this.OnPropertyChanged("ComboBoxSelectionChangedCommand");

            this.items = null;
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            // Every base change is re-announced as Data and selection changes; Items, an
            // ObservableCollection edited in place, is not included.
            this.OnPropertyChanged(() => this.Data);
            this.OnPropertyChanged(() => this.ComboBoxSelectedItem);
        }

        /// <summary>
        /// Hook that lets a subclass replace the requested bool; the returned value is the one
        /// stored. The base returns it unchanged.
        /// </summary>
        protected virtual bool OnSelectionChanged(bool baseValue)
        {
            return baseValue;
        }

        protected virtual void OnSelectionChanged(string value)
        {
            if (this.reEntry)
            {
                return;
            }

            try
            {
                this.reEntry = true;

                // Any text other than the current Enable text counts as false, including Enable
                // text left over from another language.
                var newValue = value == this.EnableText;
                var baseValue = this.OnSelectionChanged(newValue);
                this.Data = baseValue;

                // When the hook changed the value, the combo box is moved to match what was
                // stored. For example, choosing Enable while a subclass returns false stores false
                // and shows the Disable text.
                if (newValue != baseValue)
                {
                    this.ComboBoxSelectedItem = baseValue ? this.EnableText : this.DisableText;
                }
            }
            finally
            {
                // Reset in finally so that an exception from the write does not block later
                // selections.
                this.reEntry = false;
            }
        }
        #endregion"Event"

        #region "Methods"
        private void ComboBoxSelectionChanged(object args)
        {
            // The args are ignored and the selection field is read instead; nothing happens after
            // Dispose or while nothing is selected.
            if (this.ComboBoxSelectionChangedCommand == null || this.comboBoxSelectedItem == null)
            {
                return;
            }

            if (this.property.Name == Enable || this.property.Name == PasswordManagement || this.property.Name == PasswordComplexity)
            {
                this.OnSelectionChanged(this.comboBoxSelectedItem);
            }
        }

        /// <summary>
        /// Writes the fields directly, without change notification, because it runs from the
        /// constructor.
        /// </summary>
        private void SetInitialPropertyValue()
        {
            string strAStr = this.property?.Name;
            if (strAStr == Enable || strAStr == PasswordManagement || strAStr == PasswordComplexity)
            {
                if (this.items == null)
                {
                    this.items = new ObservableCollection<string>();
                }
                else
                {
                    this.items.Clear();
                }

                this.items.Add(this.EnableText);
                this.items.Add(this.DisableText);

                string data = this.Data?.ToString();
                // Only the text "false", in any casing, selects Disable; true, null or any other
                // value selects Enable. For example, a stored bool false prints as "False",
                // lowercases to "false" and selects Disable.
                if (data?.ToLower(CultureInfo.InvariantCulture) == "false")
                {
                    this.comboBoxSelectedItem = this.DisableText;
                }
                else
                {
                    this.comboBoxSelectedItem = this.EnableText;
                }
            }
        }

        /// <summary>
        /// Performs the same rebuild as SetInitialPropertyValue, but the selection goes through
        /// ComboBoxSelectedItem so bound controls are notified.
        /// </summary>
        private void UpdatePropertyValue()
        {
            string strAStr = this.property?.Name;
            if (strAStr == Enable || strAStr == PasswordManagement || strAStr == PasswordComplexity)
            {
                if (this.items == null)
                {
                    this.items = new ObservableCollection<string>();
                }
                else
                {
                    this.items.Clear();
                }

                this.items.Add(this.EnableText);
                this.items.Add(this.DisableText);

                var data = this.Data?.ToString();
                ComboBoxSelectedItem = data?.ToLower(CultureInfo.InvariantCulture) == "false" ? DisableText : EnableText;
            }
        }

        #endregion"Methods"
    }
}
