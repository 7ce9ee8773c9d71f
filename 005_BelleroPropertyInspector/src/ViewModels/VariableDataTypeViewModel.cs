/*
 * Exposes a variable's data type as an editable property-inspector value, with a list of variable
 * type names to choose from. The constructor resolves the type service and event aggregator from
 * the Unity container and fills Items. It also weakly subscribes to the target variable, so a
 * UdtType change makes bindings re-read Data. Setting Data checks the application limit, then
 * writes the type through the variable or the property, records undo and publishes refresh events.
 * Dispose removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Interface.Models.Variable;
using Microsoft.Practices.Prism.PubSubEvents;
using Bellero.Infrastructure.Events;

namespace Bellero.PropertyInspector.ViewModels
{
    internal class VariableDataTypeViewModel : AbstractPropertyViewModel
    {
        private Microsoft.Practices.Prism.PubSubEvents.IEventAggregator _aggregator;
        readonly IFactoryAggregator factoryAggregator;
        readonly IScreenFocusManager focusManager;
        readonly IPropertyObject graphicObj;
        readonly IProperty property;
        readonly IPropertyMarkerContainer propertyMarkerContainer;
        readonly ITargetService targetService;
        readonly IUndoRedoGroup undoGroup;
        private readonly IUnityContainer unityContainer;

        private readonly IVariableTypeService _variableTypeService;

        public VariableDataTypeViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, IEnumerable<string> listItems = null)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // The supplied list, or the property's list, only decides whether Items is loaded,
            // since the names come from the type service. If both are null, Items stays null.
            var items = listItems ?? (property.Value as VariableDataTypeList)?.ListItems;
            this.unityContainer = unityContainer;
            // Must be resolved before LoadItemsAndUpdate, which reads _variableTypeService.
            _variableTypeService = unityContainer.Resolve<IVariableTypeService>();
            LoadItemsAndUpdate(items);
            this.property = property;
            this.undoGroup = undoGroup;
            this.graphicObj = graphicObj;
            this.focusManager = focusManager;
            this.factoryAggregator = factoryAggregator;
            this.targetService = targetService;
            this.propertyMarkerContainer = propertyMarkerContainer;
            _aggregator = unityContainer.Resolve<IEventAggregator>();

            if (TargetObject is IVariable variable)
            {
                // The weak handler lets the view model be collected without Dispose running. The
                // explicit cast requires the variable to implement INotifyPropertyChanged.
                WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler((INotifyPropertyChanged)variable, "PropertyChanged", OnVariablePropertyChanged);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (TargetObject is IVariable variable)
            {
                WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.RemoveHandler((INotifyPropertyChanged)variable, "PropertyChanged", OnVariablePropertyChanged);
            }
            base.Dispose(disposing);
        }

        private void OnVariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property of the variable are ignored here.
            if (e.PropertyName.Equals(nameof(IVariable.UdtType)))
            {
                OnPropertyChanged(() => Data);
            }
        }

        public ReadOnlyObservableCollection<string> Items { get; private set; }

        public override object Data
        {
            // Yields null when the target is not an IVariable.
            get => (TargetObject as IVariable)?.DataType;
            set
            {
                if (!Equals(Data, value))
                {
                    // Both values are computed before anything is written, so the undo entry can
                    // restore the previous type.
                    var oldPropValue = Bellero.DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetVariableTypeListPropertyValue(Data, Items);
                    var newPropValue = Bellero.DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetVariableTypeListPropertyValue(value, Items);
                    UpdatePropertyAndValue(newPropValue);

                    if (targetService?.VariableService?.VariableApplicationLimit != null)
                    {
                        // If the limit rejects the change, the limit info is created and the
                        // setter returns early. The type is not written, no undo is recorded, no
                        // events are published and the final OnPropertyModified is skipped.
                        if (!targetService.VariableService.VariableApplicationLimit.CanChangeType(Data.ToString(), value.ToString()))
                        {
                            targetService.VariableService.VariableApplicationLimit.CreateVariableMaxLimitInfo();
                            return;
                        }
                    }
                    
                    // When Root is a variable, the type is set through the variable. Otherwise the
                    // modification is announced first and the new value is then assigned to the
                    // property.
                    if (Root is IVariable variable)
                    {
                        variable.SetDataType(value.ToString(), true);
                    }
                    else
                    {
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                        Property.Value = newPropValue;
                    }

                    _aggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
                    this.UndoRedo(oldPropValue, newPropValue, false, false);
                    // Passes null when graphicObj is not an IVariable.
                    _aggregator.GetEvent<VariablePiRefresh>().Publish(graphicObj as IVariable);
                }
                // Runs whether or not the value changed, so the view is notified even for an
                // unchanged selection.
                OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
            }
        }

        /// <summary>
        ///     When items are supplied, fills Items with the names of all available variable types
        ///     and causes the View to refresh Data.
        /// </summary>
        private void LoadItemsAndUpdate(IEnumerable<string> items)
        {
            if (items != null)
            {
                // Only the keys of the returned types are used as item names, in the order the
                // service yields them.
                var listedVariableTypes = _variableTypeService.GetAllVariableTypes(false);

                var vrTypes = new ObservableCollection<string>();
                foreach (var type in listedVariableTypes) { vrTypes.Add(type.Key); }

                // Items is replaced as a whole, and the read-only wrapper keeps the view from
                // editing the list.
                Items= new ReadOnlyObservableCollection<string>(new ObservableCollection<string>(vrTypes));

                OnDataChanged();
            }
        }

        /// <summary>
        /// Every property change seen by the base also re-raises Data before the base handles it.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnDataChanged();

            base.OnPropertyChanged(sender, e);
        }

        private void OnDataChanged()
        {
            OnPropertyChanged(() => Data);
        }
    }
}
