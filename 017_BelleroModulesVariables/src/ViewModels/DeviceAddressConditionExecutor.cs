/*
 * Recomputes which dependent property editors are enabled, and what values they hold, when a
 * deciding property changes. The rules come from the device address resource for the variable's
 * driver and equipment. Execute reads the deciding value and disables each impacted
 * AbstractPropertyViewModel. It then asks XmlHelper which properties the rules allow for that
 * value and the variable's type, and re-enables and fills only the ones returned. When an enum
 * property's current value is not allowed, its smallest allowed value is chosen and the rules are
 * re-run with it as the deciding value, so changes cascade.
 */
using System;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using Bellero.Utilities;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using XmlHelper = Bellero.Infrastructure.Helpers.XmlHelper;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// Holds the variable whose DriverId and EquipmentId pick the rules resource; the container is
    /// asked for the services on every call rather than once.
    /// </summary>
    public class DeviceAddressConditionExecutor : IConditionExecutor
    {
        private IVariable model;
        private IUnityContainer unityContainer;

        public DeviceAddressConditionExecutor(IUnityContainer unityContainer, IVariable model)
        {
            this.unityContainer = unityContainer;
            this.model = model;
        }

        public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
        {
            // Name is null when the determiner is not an AbstractPropertyViewModel, but its data
            // can still be read below.
            AbstractPropertyViewModel devicePropertyModel = conditionDeterminer as AbstractPropertyViewModel;
            var conditionDeterminerName = devicePropertyModel?.Name;
            object conditionDeterminerData = GetConditionData(conditionDeterminer);
            
            // Returning before anything is disabled means a determiner with no data, or of a type
            // GetConditionData does not read, leaves the impacted properties untouched.
            if (conditionDeterminerData == null)
            {
                return;
            }
            var conditionImpactedCollection = conditionImpactedProperties.OfType<AbstractPropertyViewModel>();
            // Disabling must come first, because SetAffectedPropertiesValues only re-enables
            // properties that have an entry in the result; all others end up disabled.
            DisableAffectedProperties(conditionImpactedCollection);
            var conditionImpactedlist = ExecuteXmlPropertyConditions(conditionDeterminerName, conditionDeterminerData, conditionImpactedCollection);
            SetAffectedPropertiesValues(conditionImpactedCollection, conditionImpactedlist);
        }

        private static void DisableAffectedProperties(IEnumerable<AbstractPropertyViewModel> conditionImpactedProperties)
        {
            conditionImpactedProperties?.ForEach(absProp => absProp.IsPropertyInputEnabled = false);
        }

        /// <summary>
        /// Reads Data only from PropertyViewModel or EnumPropertyViewModel; any other participant,
        /// including null, yields null.
        /// </summary>
        private static object GetConditionData(IConditionParticipant conditionDeterminer)
        {
            object conditionDeterminerData = null;

            if (conditionDeterminer is PropertyViewModel)
            {
                conditionDeterminerData = (conditionDeterminer as PropertyViewModel).Data;
            }
            else if (conditionDeterminer is EnumPropertyViewModel)
            {
                conditionDeterminerData = (conditionDeterminer as EnumPropertyViewModel).Data;
            }

            return conditionDeterminerData;
        }

        /// <summary>
        /// Returns an empty list when the rules text or the variable service is unavailable, which
        /// leaves every impacted property disabled.
        /// </summary>
        private IList<IDictionary<string, object>> ExecuteXmlPropertyConditions(string condtionDeterminerName, object condtionDeterminerData, IEnumerable<AbstractPropertyViewModel> conditionImpactedProperties)
        {
            string xmlStr = GetDeviceAdressXmlAsString();
            if (xmlStr == null)
            {
                return new List<IDictionary<string, object>>();
            }
            
            IVariableService service = unityContainer?.Resolve<IVariableService>();
            if (service == null)
            {
                return new List<IDictionary<string, object>>();
            }
            
            var variableType = service.GetFirstVariableType(model);
            // The callback lets the rules read another impacted property's current data by name;
            // an unknown name finds no property and so gives null.
            return XmlHelper.GetDeviceAddressConditionAffectedProperties(condtionDeterminerName, condtionDeterminerData, xmlStr, variableType.ToString(),
                p => GetConditionData(conditionImpactedProperties.FirstOrDefault(x => x.Name == p)));
        }

        /// <summary>
        /// Null when there is no model or no driver service; otherwise it is the resource looked up
        /// by the model's DriverId and EquipmentId.
        /// </summary>
        private string GetDeviceAdressXmlAsString()
        {
            if (model == null)
                return null;

            var deviceService = unityContainer?.Resolve<IDriverService>();

            if (deviceService == null)
            {
                return null;
            }

            return deviceService.GetDeviceAddressResource(model.DriverId, model.EquipmentId);
        }

        private void SetAffectedPropertiesValues(IEnumerable<AbstractPropertyViewModel> conditionImpactedProperties, IList<IDictionary<string, object>> conditionImpactedlist)
        {
            conditionImpactedProperties?.ForEach(absProp =>
            {
                // Find the entry corresponding to this property
                IDictionary<string, object> propertyEntry = conditionImpactedlist?.FirstOrDefault(x => (x as Dictionary<string, object>)?["Name"].ToString() == absProp.Name);
                // Matching is by the entry's Name key, so an entry named "Baud" applies to the
                // property whose Name is "Baud".
                if (propertyEntry != null)
                {
                    absProp.IsPropertyInputEnabled = true;
                    string type = propertyEntry["Type"].ToString();

                    if (type == "Enum")
                    {
                        // The current value is taken from an EnumValue, or else from an IntValue;
                        // any other value counts as 0.
                        int oldValue = 0;

                        EnumValue enumValue = absProp.Value as EnumValue;
                        if (enumValue == null)
                        {
                            if (absProp.Value is IntValue ival)
                                oldValue = ival.Value;
                        }
                        else
                        {
                            oldValue = enumValue.Value;
                        }

                        var allowedItems = propertyEntry["Value"] as IEnumerable<IEnumValueItem>;
                        // Example: with allowed values 2, 4 and 8 and a current value of 5, the
                        // value 2 is chosen. The rules are re-run with this property and 2 as the
                        // deciding pair, and their entries are applied before this property is set
                        // to 2.
                        if (!allowedItems.Any(e => e.Value == oldValue))
                        {
                            oldValue = allowedItems.Min(x => x.Value);
                            var impactedByMinimum = ExecuteXmlPropertyConditions(absProp.Name, oldValue, conditionImpactedProperties);
                            SetAffectedPropertiesValues(conditionImpactedProperties, impactedByMinimum);
                        }
                        absProp.Value = PropertyHelper.GetPropertyValue(oldValue, type, allowedItems);

                    }
                    else if (absProp is IntPropertyViewModel intProp)
                    {
                        // A null DisplayType falls back to Int.
                        string displayType = propertyEntry["DisplayType"] == null ? "Int" : propertyEntry["DisplayType"].ToString();
                        intProp.DisplayType = displayType;
                        var value = propertyEntry["Value"];
                        // A null Value keeps the current value, while the display type is still
                        // updated.
                        if (value != null)
                        {
                            absProp.Value = PropertyHelper.GetPropertyValue(value, type);
                        }
                    }
                    else
                    {
                        // As for int properties, a null Value leaves the current value in place.
                        var value = propertyEntry["Value"];
                        if (value != null)
                        {
                            absProp.Value = PropertyHelper.GetPropertyValue(value, type);
                        }
                    }
                }
            });
        }
    }
}
