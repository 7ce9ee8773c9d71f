/*
 * Builds the property view models for a variable's device address. First the parts of the
 * variable's address string are written into the address child properties. Then one view model is
 * created per child, and each gets metadata with its resource key and any condition it determines;
 * every property named by those conditions is marked as impacted. Finally a
 * DeviceAddressConditionDeterminerValueChangedEvent is published for each condition determiner.
 * The unity container supplies the driver service and is used to create the view models, and the
 * variable's child properties are changed in place.
 */
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Events;
using Bellero.Modules.Variables.ViewModels;
using Bellero.PropertyInspector.ViewModels;
using Bellero.PropertyInspector.ViewModels.DeviceAddress;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Bellero.Modules.Variables.Helper
{
    public static class DeviceAddressHelper
    {
        public static ObservableCollection<AbstractPropertyViewModel> GetDeviceAddressProperties(IVariable variable, IDeviceInfo deviceInfo, DeviceAddressPropertyViewModel deviceAddressPropertyViewModel, IVariableService variableService, IUnityContainer unityContainer, IEventAggregator eventAggregator)
        {
            var propertyCollection = new ObservableCollection<AbstractPropertyViewModel>();
            // When the variable has no address children, an empty collection is returned and
            // nothing is published.
            if (variable?.DeviceAddress?.Value?.Children != null)
            {
                // The resource XML comes from the driver service for the variable's driver and
                // equipment ids; it is null when there is no container or no service.
                string deviceAddressResourceXmlAsString = GetDeviceAddressXmlAsString(variable, unityContainer);
                // A null deviceInfo leaves the resource keys null, so every PropertyResourceKey
                // set below becomes null.
                var deviceAddrResources = deviceInfo?.GetPropertyResourceKeys(null, deviceAddressResourceXmlAsString, variable.DataType);
                var propertyConditions = variable.PropertyConditions;
                HashSet<string> conditionImpactedProperties = new HashSet<string>();

                // This must run before the view models are created, so they are built from the
                // values parsed out of the current address.
                ReadAddressValues(variable, variableService);

                foreach (IProperty property in variable.DeviceAddress.Value.Children)
                {
                    AbstractPropertyViewModel propertyViewModel = property.CreateViewModel(null, variable, null, null, null, PropertyViewModelExtensions.PropertyMarker, unityContainer, null);
                    propertyCollection.Add(propertyViewModel);

                    PropertyInspectorMetadata uiMetaData = new PropertyInspectorMetadata() { PropertyUniqueIdentifier = property.Name };
                    // propertyConditions maps a property name to a comma-separated list of the
                    // properties it affects; a property listed there becomes a condition
                    // determiner.
                    if (propertyConditions != null && propertyConditions.TryGetValue(property.Name, out var condition))
                    {
                        uiMetaData.IsConditionalDeterminer = true;
                        uiMetaData.ConditionChangeParticipantPath = condition;
                        uiMetaData.ConditionExecutor = new DeviceAddressConditionExecutor(unityContainer, variable);
                        // Names are gathered across all properties, and duplicates collapse in the
                        // set.
                        FindConditionImpactedPropertiesList(conditionImpactedProperties, uiMetaData);
                    }

                    // Any non-null ReadonlyProp value disables input, whatever that value is.
                    if (property.GetValueOrDefault("ReadonlyProp") != null)
                    {
                        propertyViewModel.IsPropertyInputEnabled = false;
                    }

                    uiMetaData.IsBindingSource = false;
                    uiMetaData.IsBindingTarget = false;
                    uiMetaData.LocalizationType = LocalizationType.None;
                    uiMetaData.PropertyResourceKey = GetValueFromDictionary(deviceAddrResources, property.Name);

                    propertyViewModel.UIMetadata = uiMetaData;
                }
                // This runs after the loop because a property can be affected by a determiner that
                // appears later in the list.
                SetConditionImpactedProperties(propertyCollection, conditionImpactedProperties, deviceAddressPropertyViewModel);
            }
            UpdatePropertyCondition(propertyCollection, eventAggregator);
            return propertyCollection;
        }

        private static void FindConditionImpactedPropertiesList(ISet<string> conditionImpactedProperties, PropertyInspectorMetadata propertyInspectorMetadata)
        {
            // For example, "Area,Offset" adds Area and Offset. Parts are not trimmed, so " Offset"
            // would not match a property named Offset in the exact-name join.
            string[] participants = propertyInspectorMetadata.ConditionChangeParticipantPath.Split(',');
            foreach (var participant in participants)
            {
                conditionImpactedProperties.Add(participant);
            }
        }

        private static string GetDeviceAddressXmlAsString(IVariable model, IUnityContainer unityContainer)
        {
            var driverService = unityContainer?.Resolve<IDriverService>();
            if(driverService == null)
            {
                return null;
            }
            return driverService.GetDeviceAddressResource(model.DriverId, model.EquipmentId);
        }
        private static string GetValueFromDictionary(Dictionary<string,string> dict, string key)
        {
            string value = null;
            // The result is null when the dictionary is null or does not contain the key.
            dict?.TryGetValue(key, out value);
            return value;
        }

        private static void ReadAddressValues(IVariable variable, IVariableService variableService)
        {
            if (variable != null && !string.IsNullOrEmpty(variable.Address))
            {
                if (variable?.DeviceAddress?.Value?.Children != null)
                {
                    // The split parts are then assigned to the children by position.
                    string[] deviceAddresses = variableService.SplitAddress(variable);
                    SetDeviceAddressWithOldValue(variable, deviceAddresses);
                }
            }
        }

        private static void SetConditionImpactedProperties(IList<AbstractPropertyViewModel> propertyCollection, ISet<string> conditionImpactedProperties, DeviceAddressPropertyViewModel deviceAddressPropertyViewModel)
        {
            // The join keeps each view model whose Name is in the set; each one is flagged and
            // passed to the device address view model.
            foreach (var propertyVm in propertyCollection.Join(conditionImpactedProperties,
                                                                            p => p.Name,
                                                                            c => c,
                                                                            (p, c) => { return p; }))
            {
                propertyVm.UIMetadata.IsConditionImpacted = true;
                deviceAddressPropertyViewModel.SetConditionDeterminerAndImpacted(propertyVm);
            }
        }

        /// <summary>
        /// Parts map to children by index. With parts "DB" and "12" and children of types String
        /// and Int, the first child gets a new StringValue("DB") and the second child's container
        /// gets 12. Parts beyond the number of children are ignored.
        /// </summary>
        private static void SetDeviceAddressWithOldValue(IVariable model, string[] oldDeviceAddress)
        {
            var count = 0;
            if (oldDeviceAddress == null)
            {
                return;
            }

            if (!(model.DeviceAddress?.Value?.Children is IList<IProperty> deviceAddressPropertyList))
            {
                return;
            }

            foreach (var address in oldDeviceAddress)
            {
                if (count < deviceAddressPropertyList.Count)
                {
                    IProperty property = deviceAddressPropertyList[count];
                    if (property?.Value is IValueContainer valueContainer)
                    {
                        // A type containing Int or Enum whose text does not parse as an int falls
                        // back to replacing the value with a StringValue.
                        if ((property.Type.Contains("Int") || property.Type.Contains("Enum")) && int.TryParse(address, out int value))
                        {
                            valueContainer.Data = value;
                        }
                        else
                        {
                            property.Value = new DomainLayer.Models.ScreenDesign.PropertyValues.StringValue(address);
                        }
                    }
                    // The index advances even when the value is not a container, which keeps later
                    // parts aligned with their children.
                    count++;
                }
            }
        }

        private static void UpdatePropertyCondition(ObservableCollection<AbstractPropertyViewModel> propertyCollection, IEventAggregator eventAggregator)
        {
            // The determiners are the properties marked in the loop above, so none are found when
            // no properties were built.
            var conditionDeterminers = from p in propertyCollection
                                       where p.UIMetadata?.IsConditionalDeterminer == true
                                       select p;

            foreach (var propertyViewModel in conditionDeterminers)
            {
                // If the aggregator or the event is null, nothing is published.
                eventAggregator?.GetEvent<DeviceAddressConditionDeterminerValueChangedEvent>()?.Publish(propertyViewModel);
            }
        }
    }
}
