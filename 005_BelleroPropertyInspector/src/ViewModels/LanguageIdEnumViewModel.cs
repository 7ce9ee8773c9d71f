/*
 * Backs a property-inspector combo box for a language-ID property. It fills the item list from the
 * language service's regions, selects the entry whose ID matches the stored value, and writes the
 * chosen region's ID back as the property value. The constructor creates the selection command and
 * resolves the language service before SetInitialPropertyValue runs, because that method reads
 * from the service and may assign Data. Writing Data updates the property, the graphic object and
 * the undo stack, then raises a modification notice. Validation errors are fetched from the target
 * object under a dotted key built from the property's name chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// View model whose selection is a language region but whose stored value is only that region's
    /// ID.
    /// </summary>
    public sealed class LanguageIdEnumViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Region shown as selected. It is set through ComboBoxSelectedItem so that change
        /// notification is raised.
        /// </summary>
        private ILanguageRegion comboBoxSelectedItem;
        /// <summary>
        /// Item list bound to the combo box. It holds a copy of the entries in languages, is built
        /// once at construction and is cleared on dispose.
        /// </summary>
        private List<ILanguageRegion> customItems;
        /// <summary>
        /// Regions as returned by the language service. Selection lookups search this list, not
        /// customItems.
        /// </summary>
        private IList<ILanguageRegion> languages;
        private ILanguageService languageService;
        #region Constructors

        public LanguageIdEnumViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
                                       IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator,
                                       ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer,
                                       IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,
                   propertyMarkerContainer, unityContainer)
        {
            // The command only reacts to the view. The work is done in ComboBoxSelectionChanged.
            ComboBoxSelectionChangedCommand = new DelegateCommand<object>(ComboBoxSelectionChanged);
            // Must be resolved before the next call, which calls GetLanguageRegions on this
            // service.
            languageService = unityContainer.Resolve<ILanguageService>();
            // Can assign Data. A stored ID that matches no region is replaced by the first
            // region's ID at construction, which goes through Data's setter and its undo entry.
            SetInitialPropertyValue();
        }
        #endregion //Constructors

        #region Properties

        /// <summary>
        /// Gets the combo box selected item.
        /// </summary>
        /// <value>The combo box selected item.</value>
        /// <remarks></remarks>
        public ILanguageRegion ComboBoxSelectedItem
        {
            get { return comboBoxSelectedItem; }
            set { SetProperty(ref comboBoxSelectedItem, value, "ComboBoxSelectedItem"); }
        }

        /// <summary>
        /// Gets the combo box selection changed command.
        /// </summary>
        /// <value>The combo box selection changed command.</value>
        /// <remarks></remarks>
        public DelegateCommand<object> ComboBoxSelectionChangedCommand { get; set; }

        /// <summary>
        /// Gets Languages.
        /// </summary>
        /// <value>List from ILanguageRegion.</value>
        /// <remarks></remarks>
        public List<ILanguageRegion> CustomItems
        {
            get { return customItems; }
            set { SetProperty(ref customItems, value, "CustomItems"); }
        }

        /// <summary>
        /// Gets or sets data.
        /// </summary>
        /// <value>property data (123).</value>
        /// <remarks>if it is changed in combobox data will changed too.</remarks>
        public override object Data
        {
            get
            {
                // The value is read through IValueContainer. A value of any other kind reads as
                // null.
                var t = Property.Value as IValueContainer;
                return t == null ? null : t.Data;
            }
            set
            {
                // Setting the current value again does nothing, so no undo entry or notification
                // is produced.
                if (!Equals(Data, value))
                {
                    // Both values are converted with the view model's Type, so the undo entry and
                    // graphic object receive property values rather than the raw region ID.
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type, null, false);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type, null, false);

                    UpdatePropertyAndValue(newValue);

                    GraphicObject?.SetPropertyValue(Property, newValue);
                    // The focus manager's UpdateUndoStack delegate is preferred. A
                    // CommonUpdatePropertyCommand is pushed directly only when that delegate is
                    // missing. With no undo group, nothing is recorded.
                    if (UndoGroup != null)
                    {
                        var updateUndoStack = FocusManager?.UpdateUndoStack;
                        if (updateUndoStack != null)
                        {
                            updateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            var change = new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(), oldValue.GetValueData(), newValue.GetValueData(), FocusManager);
                            UndoGroup.Push(change);
                        }
                    }

                    // The property itself takes the new value after the graphic object and undo
                    // stack have been updated.
                    Property.Value = newValue;

                    // A child property reports the change under its parent's name with a P_ prefix
                    // and sets IsChecked. For example, a parent named Font gives P_Font. A
                    // top-level property reports under its own name and clears IsChecked.
                    if (Property.Parent != null)
                    {
                        var Name = "P_" + Property.Parent.Name;
                        OnPropertyModified(new PropertyChangedEventArgs(Name));
                        IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    }
                }
            }
        }
        #endregion //Properties

        #region Interface Implementations

        /// <summary>
        /// The implementaton to get the error messages for a given property in
        /// example a property of type int which can range only between 1 to 100
        /// so the error messages is returned for properties with values
        /// 0 or greater that 100 .
        /// </summary>
        /// <param name="propertyName">name of the property to get the error messages.</param>
        /// <remarks></remarks>
        public override IEnumerable GetErrors(string propertyName)
        {
            // Only the combo box binding carries errors. Any other name gets null.
            if (propertyName != "ComboBoxSelectedItem")
            {
                return null;
            }

            // Names whose parent has type StructList are left out. The aggregate puts each later
            // name in front, so the sequence Lang, Text becomes Text.Lang. TrimStart removes a
            // leading dot left by an empty name.
            var keyName = Property.AncestorsAndSelf().Where(x => (x.Parent?.Type ?? string.Empty) != "StructList").Select(x => x.Name)
                            .Aggregate((s, ss) => (ss + "." + s)).TrimStart(".".ToCharArray());

            // Returns null when the target object does not implement INotifyDataErrorInfo.
            return (TargetObject as INotifyDataErrorInfo)?.GetErrors(keyName);
        }

        #endregion Interface Implementations

        #region Control overrides
        /// <summary>
        /// After base disposal, the command is cleared and the change is announced so bound
        /// controls release it. The item list is then emptied.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            ComboBoxSelectionChangedCommand = null;
            OnPropertyChanged(() => ComboBoxSelectionChangedCommand);
            customItems?.Clear();

        }

        /// <summary>
        /// called when the propertyValue changes.
        /// </summary>
        /// <param name="sender">The object generating the event notification.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs">
        ///     EventArgs
        /// </see></param>
        /// <remarks></remarks>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to the underlying property re-announces both Data and
            // ComboBoxSelectedItem, so the view re-reads the stored ID and the shown region
            // together.
            base.OnPropertyChanged(sender, e);
            OnPropertyChanged(() => Data);
            OnPropertyChanged(() => ComboBoxSelectedItem);
        }
        #endregion

        #region method implementations
        private void ComboBoxSelectionChanged(object args)
        {
            // The selection is matched in languages by both Font and ID. The first match's ID is
            // written to Data, and no match writes null.
            var selectItemIndex = languages.Where(x => x.Font == comboBoxSelectedItem.Font &&
                                   x.ID == comboBoxSelectedItem.ID);
            var selectedItemValue = selectItemIndex.FirstOrDefault();
            Data = selectedItemValue?.ID;

        }

        /// <summary>
        /// Fills the items, then selects the region matching the stored ID. If none matches, it
        /// falls back to the first region.
        /// </summary>
        private void SetInitialPropertyValue()
        {
            CustomItems = new List<ILanguageRegion>();
            languages = languageService.GetLanguageRegions();
            foreach (var language in languages)
            {
                CustomItems.Add(language);
            }
            int id = 0;
            // A missing or non-numeric value leaves id at 0. For example, "abc" selects a region
            // with ID 0 if one exists.
            int.TryParse(Data?.ToString(), out id);
            var selectItem = languages.Where(x => x.ID == id);
            var foundItem = selectItem.FirstOrDefault();
            if (foundItem != null)
            {
                ComboBoxSelectedItem = foundItem;
            }
            else if (languages.Any())
            {
                // With no match, the first region is selected and its ID is written to Data so the
                // stored value agrees with what is shown. An empty list selects nothing.
                ComboBoxSelectedItem = languages.FirstOrDefault();
                Data = ComboBoxSelectedItem?.ID;
            }
        }
        #endregion // method implementations
    }
}
