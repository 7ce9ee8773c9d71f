/*
 * Property inspector view model for a list of column structures, shared by selectors that differ
 * only in the graphic object flag name they pass in. During initialization, a true flag replaces a
 * column list still equal to its default with the columns named in the UI metadata, and then the
 * flag is cleared. ShowSelector opens an items selector popup. When the popup closes with a true
 * result, its value becomes the list value and the items are rebuilt. DisplayText shows each
 * column entry by its localized Name.
 */
using Bellero.Infrastructure.Constants;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.PropertyInspector.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    public abstract class ColumnsSelectorViewModelBase : StructListPropertyViewModel
    {
        /// <summary>
        /// The flag name reaches the base inside the initialization dictionary under the key
        /// IsShowDefaultColumnsName, and Initialize reads it back from there.
        /// </summary>
        protected ColumnsSelectorViewModelBase(
            IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer,
            PropertyInspectorMetadata rootMetadata,
            string isShowDefaultColumnsName) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata, null, new Dictionary<string, object>
                {
                    { "IsShowDefaultColumnsName", isShowDefaultColumnsName },
                }, true)
        {
            ShowSelector = new DelegateCommand(ShowItemsSelector);
        }

        #region public properties
        /// <summary>
        /// Popup request for the items selector.
        /// </summary>
        public InteractionRequest<ItemsSelectorViewModel> PopupRequest { get; } = new InteractionRequest<ItemsSelectorViewModel>();

        /// <summary>
        /// Command that opens the items selector.
        /// </summary>
        public ICommand ShowSelector { get; }
        #endregion

        #region internal properties
        internal string IsShowDefaultColumnsName { get; private set; }
        #endregion

        #region protected override methods
        protected override void Initialize(Dictionary<string, object> initializationParameters)
        {
            // The constructor supplies this entry. A missing key or a non-string value would throw
            // here.
            IsShowDefaultColumnsName = (string)initializationParameters["IsShowDefaultColumnsName"];
            // Runs before base.Initialize, so any default column list written into Property is
            // already in place when the base initialization runs.
            TryDisplayDefaultColumns();

            base.Initialize(initializationParameters);
        }

        protected override string DisplayText(IProperty prop)
        {
            string result;
            // The null-conditional steps make typeName null for values that are not structured or
            // that have no Name entry.
            string typeName = (prop.Value as IPropertyCollectionValue)?["Name"]?.ToString();
            if(prop.Value is IPropertyCollectionValue && !string.IsNullOrEmpty(typeName))
            {
                // Example: for a column whose Name is Value and which has a dictionary entry, the
                // text is the resource under PropertyInspectorLocalizationAssembly plus the mapped
                // key. If that lookup returns null, the plain Value is shown.
                if(PropertyNameLocalizationHelper.PropertyNameLocalizationDictionary.ContainsKey(typeName))
                {
                    result = LocExtension.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + PropertyNameLocalizationHelper.PropertyNameLocalizationDictionary[typeName])
                        ?? typeName;
                }
                else
                {
                    result = typeName;
                }
            }
            else
            {
                // Non-structured values and empty names fall back to the base text.
                result = base.DisplayText(prop);
            }
            return result;
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Change notices are routed through RaiseBaseOnPropertyChanged instead of the
            // immediate base override.
            RaiseBaseOnPropertyChanged(sender, e);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Event callback which occurs automatically when user closes popup with ItemsSelector, view model with the selected value(s) as parameter.
        /// </summary>
        /// <param name="viewmodel">View model containing the selected value(s)</param>
        private void Callback(ItemsSelectorViewModel viewmodel)
        {
            // A null DialogResult counts as not confirmed, so only an explicit true replaces the
            // value.
            if (viewmodel.DialogResult ?? false)
            {
                Value = viewmodel.Value;
                // The items are rebuilt after the assignment so the list shows the new value.
                RebuildItems();
            }
        }

        private void DisplayDefaultColumns()
        {
            var columnValues = new List<IPropertyCollectionValue>();
            // Defaults are refreshed before DefaultOf is read, so the default list used below is
            // current.
            GraphicObject.Properties.RefreshDefaults();
            var columnsProperty = GraphicObject.Properties.FirstOrDefault(x => x.Name == UIMetadata.PropertyUniqueIdentifier);
            if (columnsProperty != null && GraphicObject.DefaultOf(columnsProperty).Value is ListValue defaultColumns)
            {
                // DefaultColumns is a comma-separated list of names. Split does not trim, so each
                // piece must equal a child string exactly.
                var defaultColumnsNames = UIMetadata.DefaultColumns.Split(',');
                // The outer loop over names fixes the output order. With names A,B, every default
                // column that has a child string equal to A is added before those matching B, and
                // a column matching both is added twice.
                for (int i = 0; i < defaultColumnsNames.Length; i++)
                {
                    var item = defaultColumnsNames[i];
                    foreach (IPropertyCollectionValue defaultColumn in defaultColumns)
                    {
                        if (defaultColumn.Children.FirstOrDefault(x => (x.Value as StringValue)?.Value == item) != null)
                        {
                            columnValues.Add(defaultColumn);
                        }
                    }
                }
                // The collected columns, possibly none, become a new list value written through
                // UpdatePropertyAndValue.
                UpdatePropertyAndValue(columnsProperty, PropertyHelper.CreateListValueFromCollection(columnValues) as IPropertyValue);
            }
        }
    
        private void ShowItemsSelector()
        {
            var viewModel = new ItemsSelectorViewModel(PropertyDisplayName, GraphicObject, Property);

            // Callback runs when the popup closes and receives the selector view model carrying
            // the chosen value.
            this.PopupRequest.Raise(viewModel, Callback);
            viewModel.Dispose();
        }

        private void TryDisplayDefaultColumns()
        {
            // Acts only when the flag exists and is true. Afterwards the flag is set to false
            // whether or not defaults were applied, so the check runs once per flag set.
            if (this.GraphicObject.Properties[this.IsShowDefaultColumnsName] != null && (bool)this.GraphicObject.Properties[this.IsShowDefaultColumnsName])
            {
                var defaultProperty = this.GraphicObject.DefaultOf(this.Property);
                // Defaults are written only while the current value still equals the default, so a
                // list the user has edited is kept.
                if (this.Property.Value.IsSame(defaultProperty.Value))
                {
                    this.DisplayDefaultColumns();
                }
                this.GraphicObject.Properties[this.IsShowDefaultColumnsName] = false;
            }
        }

        private void UpdatePropertyAndValue(IProperty property, IPropertyValue newValue)
        {
            // Nothing is written when the property or its CheckAndClone is null.
            if (property != null && property.CheckAndClone != null)
            {
                var didUpdatePropertyName = false;
                var clonedProperty = ClonedProperty(
                    property,
                    newValue,
                    ref didUpdatePropertyName);

                // The graphic object stores a separate clone of the value under the cloned
                // property's full name, and then the cloned property replaces Property.
                this.GraphicObject.Properties[clonedProperty.GetFullName()] = newValue.Clone();
                this.Property = clonedProperty;
            }
        }
        #endregion
    }
}
