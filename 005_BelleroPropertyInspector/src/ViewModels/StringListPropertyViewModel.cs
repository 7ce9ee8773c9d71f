/*
 * Lets the user pick the element type of a variable type from the list of known variable type
 * names. The constructor fills Items from the variable type service. Data reads and writes the
 * target's element type name. When the target is a variable type, a write first checks for a
 * circular dependency, then either shows a limit or cross-reference message, publishes a
 * show-errors event, or stores the new name with an undo step. When the target is not a variable
 * type, the value is written straight to the property.
 */
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.PubSubEvents;
using Bellero.DomainLayer.Interface.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.PropertyInspector.Events;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.ViewModels
{
    public class StringListPropertyViewModel : AbstractPropertyViewModel
    {
        private IEventAggregator _aggregator;
        private IVariableTypeService _variableTypeService;

        #region Constructor
        public StringListPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, IEnumerable<string> listItems = null)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {

            // Explicit listItems take priority over the property's own StringList items. The
            // variable type service is resolved before LoadItemsAndUpdate because that method uses
            // it.
            var items = listItems ?? (property?.Value as StringList)?.ListItems;
            _variableTypeService = unityContainer.Resolve<IVariableTypeService>();
            LoadItemsAndUpdate(items);
            _aggregator = unityContainer.Resolve<IEventAggregator>();
        }
        #endregion

        #region Abstract Properties Overrides

        public override object Data
        {

            get { return (TargetObject as IVariableType)?.ElementTypeName; }
            set
            {
                // Even an unchanged value raises a modified notification before returning.
                if (Equals(Data, value))
                {
                    OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    return;
                }

                var oldValue = PropertyHelper.GetStringListPropertyValue(Data, Items);
                var newValue = PropertyHelper.GetStringListPropertyValue(value, Items);

                var target = TargetObject as IVariableType;

                if (target != null)
                {
                    var elementTypeName = GetValue(newValue);

                    bool circularError = false;
                    circularError = _variableTypeService.CheckForCircularDependency(target, elementTypeName);

                    // When there is a circular dependency and the application limit refuses the
                    // type change, only the limit message is created and the method returns
                    // without the final notification. A missing service makes the comparison null
                    // rather than false, so this branch is then skipped.
                    if (circularError && (TargetService?.VariableService?.VariableApplicationLimit.CanUpdateType(target?.Name, GetValue(oldValue), elementTypeName) == false))
                    {
                        TargetService.VariableService.VariableApplicationLimit.CreateVariableMaxLimitInfo();
                        return;
                    }
                    else if (!circularError)
                    {
                        // When no circular dependency is reported, a cross-reference error is
                        // shown for the target and the value is not written.
                        ValidateElementTypeName(target, target?.Name, elementTypeName);

                    }
                    else if (target.Name == value.ToString() || target.Parent?.Name == value.ToString())
                    {
                        // Choosing the target's own name or its parent's name publishes the
                        // show-errors event instead of writing.
                        _aggregator?.GetEvent<VariableTypeShowErrorsEvent>().Publish(true);
                    }
                    else
                    {
                        // This is the only branch that stores the new element type name on the
                        // target, updates the property and records undo.
                        target.SetElementTypeNameValue(elementTypeName, true);
                        UpdatePropertyAndValue(newValue);
                        UndoRedo(oldValue, newValue);
                    }
                }
                else
                {
                    OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    UndoRedo(oldValue, newValue);
                    Property.Value = newValue;
                }

                OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
            }
        }

        /// <summary>
        /// Returns the StringList's Data as text, or null for any other value type.
        /// </summary>
        private static string GetValue(IPropertyValue oldValue)
        {
            var value = oldValue as StringList;
            return oldValue is StringList ? value.Data.ToString() : null;
        }

        /// <summary>
        /// Builds a single cross-reference error from the given name and value and shows it through
        /// the variable type service.
        /// </summary>
        private void ValidateElementTypeName(IVariableType var, string propertyName, string value)
        {
            var errors = new List<ErrorIdentifier>();
            errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_CROSS_REFERENCE", new object[] { propertyName, value }));

            _variableTypeService.ShowErrors(var, errors);

        }

        public ReadOnlyObservableCollection<string> Items { get; private set; }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Data is re-announced before the base class handles the change.
            OnDataChanged();
            base.OnPropertyChanged(sender, e);
        }
        #endregion

        private void LoadItemsAndUpdate(IEnumerable<string> items)
        {
            // With null items, Items is left unset. Otherwise Items is rebuilt from the keys of
            // every variable type the service returns for false, and Data is re-announced.
            if (items != null)
            {
                IEnumerable<KeyValuePair<string, VariableTypes>> allVariableTypes = _variableTypeService.GetAllVariableTypes(false);
                var newCollection = new ObservableCollection<string>();

                foreach (KeyValuePair<string, VariableTypes> pair in allVariableTypes)
                {
                    newCollection.Add(pair.Key);
                }

                Items = new ReadOnlyObservableCollection<string>(newCollection);

                OnDataChanged();
            }
        }

        private void OnDataChanged()
        {
            OnPropertyChanged(() => Data);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Items = null;
        }
    }
}
