/*
 * Applies device condition rules when one property of a driver or equipment changes. It first
 * disables every impacted property view model. It then asks XmlHelper, using the XML files in
 * xmlDirectory, which values each impacted property may now take, and re-enables and updates only
 * the properties named in that answer. For a "SioType" change it narrows the Flow choices to those
 * the target reports for the driver's port and restores a saved flow choice. For an "IecAddress"
 * or "CustomSetting" change it rewrites the Communication Optimization frames between "%M"/"%MW"
 * addresses and addresses prefixed with "0"/"4". XPath strings returned by the rules are stored on
 * the matching properties so later rule lookups can use them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using Bellero.Utilities;
using Microsoft.Practices.Unity;
using XmlHelper = Bellero.Infrastructure.Helpers.XmlHelper;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public partial class DeviceConditionExecutor : IConditionExecutor
    {
        /// <summary>
        /// The driver or equipment being edited. Its Type string picks the driver or equipment
        /// path, and its Properties hold the frames and the addressing flags.
        /// </summary>
        private IPropertyObject propertyObject;

        /// <summary>
        /// Used only to resolve ITargetService when flows are filtered against the target.
        /// </summary>
        private IUnityContainer unityContainer;

        /// <summary>
        /// Directory handed unchanged to XmlHelper to locate the condition XML.
        /// </summary>
        private string xmlDirectory;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConditionExecutor" /> class.
        /// </summary>
        public DeviceConditionExecutor(IUnityContainer unityContainer, IPropertyObject propertyObject, string xmlDirectory)
        {
            this.unityContainer = unityContainer;
            this.propertyObject = propertyObject;
            this.xmlDirectory = xmlDirectory;
        }

        /// <summary>
        /// Executes a condition using condition determining object and a  of condition impacted objects.
        /// </summary>
        /// <param name="conditionDeterminer">The condition determining object.</param>
        /// <param name="conditionImpactedProperties">The  implemented by condition impacted objects.IProperty</param>
        public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
        {
            // A determiner view model whose input is disabled ends execution with no effect. A
            // determiner that is not an AbstractPropertyViewModel goes on with a null name.
            var conditionDeteminer = conditionDeterminer as AbstractPropertyViewModel;
            if (conditionDeteminer != null && !conditionDeteminer.IsPropertyInputEnabled)
            {
                return;
            }

            var conditionDeteminerName = (conditionDeterminer as AbstractPropertyViewModel)?.Name;
            // A null condition value returns before anything is disabled, so the impacted
            // properties keep their current state.
            var conditionDeteminerData = this.GetConditionData(conditionDeterminer);
            if (conditionDeteminerData == null)
            {
                return;
            }

            // Only view-model participants are affected; other participant types in the list are
            // ignored from here on.
            var abstractconditionImpactedProperties = conditionImpactedProperties.OfType<AbstractPropertyViewModel>();

            // Everything is disabled first; SetAffectedPropertiesValues re-enables only the
            // properties named in the rule result, so any others stay disabled.
            DisableAffectedProperties(abstractconditionImpactedProperties);

            // Each result entry is a dictionary read by its "Name", "Type", "Value" and optional
            // "XPathValue" keys.
            var conditionImpactedlist = this.ExecuteXmlPropertyConditions(conditionDeteminerName, conditionDeteminerData, abstractconditionImpactedProperties);
            if (conditionDeteminerName == "SioType")
            {
                // The Flow entry is narrowed first, so the saved flow below is matched against the
                // narrowed list.
                conditionImpactedlist = this.GetTargetSupportedFlowvalues(conditionImpactedlist);
                this.SetDefaultSavedFlowValue(conditionImpactedlist, abstractconditionImpactedProperties);
            }

            this.SetAffectedPropertiesValues(abstractconditionImpactedProperties, conditionImpactedlist);

            // Runs last. It reads the addressing flags from the property collection rather than
            // from the view models.
            this.UpdateFunctionCodeFrames(conditionDeteminer);
        }

        private void UpdateFunctionCodeFrames(AbstractPropertyViewModel conditionDeteminer)
        {
            // Only an "IecAddress" or "CustomSetting" determiner, compared case-insensitively, can
            // rewrite frames. A null determiner also returns here.
            if (!("IecAddress".Equals(conditionDeteminer?.Name, StringComparison.OrdinalIgnoreCase) || "CustomSetting".Equals(conditionDeteminer?.Name, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            var commOptimization = (this.propertyObject.Properties as IPropertyCollectionCore)["Communication Optimization"] as IPropertyCollectionCore;
            if (commOptimization == null)
            {
                return;
            }

            var frames = commOptimization["Frames"] as ListValue;
            if (frames == null)
            {
                return;
            }

            // True only when the stored value is the boolean true; a missing or non-bool value
            // counts as false.
            var iecMode = (this.propertyObject.Properties as IPropertyCollectionCore)["Addressing Mode;IecAddress"] is bool b && b;
            var addressingMode = AddressingMode.ZeroBased;
            if ((this.propertyObject.Properties as IPropertyCollectionCore)["Addressing Mode;AddressBase"] is int i)
            {
                // The base is clamped to 0..1 before the cast, so 5 becomes 1 and -3 becomes 0.
                addressingMode = (AddressingMode)Math.Max(Math.Min(1, i), 0);
            }

            if (frames.Count == 0)
            {
                return;
            }

            // The first frame's start address tells whether the frames already use IEC notation.
            var startWithPercentSign = (frames[0] as IPropertyCollectionCore)["StartAddress"] is string startaddress &&
                                       startaddress.StartsWith("%", StringComparison.OrdinalIgnoreCase);
            // Frames are rewritten only when the mode and the first frame disagree: IEC mode with
            // a non-"%" address, or non-IEC mode with a "%" address. Otherwise they are left as
            // they are.
            if (((iecMode && (!startWithPercentSign)) || (!iecMode && startWithPercentSign)) == false)
            {
                return;
            }

            // k advances only when UpdateFrame returns true. On false the frame at k was removed,
            // so the next frame now sits at k. Each pass either advances k or shortens the list,
            // so the loop ends.
            for (var k = 0; k < frames.Count;)
            {
                if (this.UpdateFrame(frames, iecMode, addressingMode, k))
                {
                    k++;
                }
            }
        }

        /// <summary>
        /// Converts one frame to the current notation. Returns false only when it removed the frame
        /// from the list.
        /// </summary>
        private bool UpdateFrame(ListValue frames, bool iecMode, AddressingMode addressingMode, int index)
        {
            var frame = frames[index];
            // A missing or non-int read code becomes -1, and the frame is kept unchanged.
            var readFunctionCode = (frame as IPropertyCollectionCore)["ReadFunctionCode"] is int i ? i : -1;
            if (readFunctionCode == -1)
            {
                return true;
            }

            var startAddress = (frame as IPropertyCollectionCore)["StartAddress"] as string;
            var addressPart = Bellero.PropertyInspector.ViewModels.FramesViewModel.GetAddressPart(startAddress);
            // Only results below -1 skip the frame; -1 itself passes on to conversion.
            if (addressPart < -1)
            {
                return true;
            }

            var updatedReadFunctionCode = readFunctionCode;
            var updateStartAddress = startAddress;
            // In IEC direction, "0…" becomes "%M" with read code 0, and "4…" becomes "%MW" with
            // read code 1. Any other prefix, including one that already starts with "%", turns the
            // last frame into a default "%M" frame and removes every earlier such frame.
            if (iecMode)
            {
                if (startAddress.StartsWith("0", StringComparison.OrdinalIgnoreCase))
                {
                    updateStartAddress = "%M" + Bellero.PropertyInspector.ViewModels.FramesViewModel.PadAddress(addressPart);
                    updatedReadFunctionCode = 0;
                }
                else if (startAddress.StartsWith("4", StringComparison.OrdinalIgnoreCase))
                {
                    updateStartAddress = "%MW" + Bellero.PropertyInspector.ViewModels.FramesViewModel.PadAddress(addressPart);
                    updatedReadFunctionCode = 1;
                }
                else if (index == frames.Count - 1)
                {
                    updateStartAddress = "%M" + Bellero.PropertyInspector.ViewModels.FramesViewModel.PadAddress(addressPart);
                    updatedReadFunctionCode = 0;
                    UpdateIecFrameWithDefault(frame);
                }
                else
                {
                    frames.Remove(frame);
                    return false;
                }

                // The one-based shift is applied after the prefix has been rebuilt.
                if (addressingMode == AddressingMode.OneBased)
                {
                    updateStartAddress = Bellero.PropertyInspector.ViewModels.FramesViewModel.GetShiftedStartAddress(updateStartAddress, AddressingMode.OneBased);
                }
            }
            else
            {
                // "%MW" must be tested before "%M", because "%MW…" also starts with "%M" and would
                // otherwise become a "0…" address. Other prefixes keep their text apart from the
                // shift.
                if (startAddress.StartsWith("%MW", StringComparison.OrdinalIgnoreCase))
                {
                    updateStartAddress = "4" + Bellero.PropertyInspector.ViewModels.FramesViewModel.PadAddress(addressPart);
                    // For example, "%MW" plus the padded address part becomes "4" plus the same
                    // padded part, and the read code becomes 3.
                    updatedReadFunctionCode = 3;
                }
                else if (startAddress.StartsWith("%M", StringComparison.OrdinalIgnoreCase))
                {
                    updateStartAddress = "0" + Bellero.PropertyInspector.ViewModels.FramesViewModel.PadAddress(addressPart);
                    updatedReadFunctionCode = 0;
                }

                if (addressingMode == AddressingMode.OneBased)
                {
                    // Converting back passes ZeroBased to the shift, the reverse of the IEC branch
                    // above.
                    updateStartAddress = Bellero.PropertyInspector.ViewModels.FramesViewModel.GetShiftedStartAddress(updateStartAddress, AddressingMode.ZeroBased);
                }
            }

            // The address is written only when it changed, by replacing the child's value with a
            // new StringValue.
            if (startAddress != updateStartAddress)
            {
                var startAddressProperty = frame.Children.FirstOrDefault(p => p.Name == "StartAddress");
                if (startAddressProperty != null)
                {
                    startAddressProperty.Value = new StringValue(updateStartAddress);
                }
            }

            // The read code is written into the existing EnumValue in place. A frame without that
            // child keeps its code.
            if (updatedReadFunctionCode != readFunctionCode)
            {
                var readFunctionCodeProperty = frame.Children.FirstOrDefault(p => p.Name == "ReadFunctionCode")?.Value as EnumValue;
                if (readFunctionCodeProperty != null)
                {
                    readFunctionCodeProperty.Value = updatedReadFunctionCode;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets the defaults for a frame rebuilt in IEC mode: read code 0, write code 1, and both
        /// boundaries 800. Any child that is missing or of another value type is skipped.
        /// </summary>
        private static void UpdateIecFrameWithDefault(IPropertyCollectionValue frame)
        {
            var readFunctionCodeProperty = frame.Children.FirstOrDefault(p => p.Name == "ReadFunctionCode")?.Value as EnumValue;
            if (readFunctionCodeProperty != null)
            {
                readFunctionCodeProperty.Value = 0;
            }

            var readBoundaryProperty = frame.Children.FirstOrDefault(p => p.Name == "ReadBoundary")?.Value as IntValue;
            if (readBoundaryProperty != null)
            {
                readBoundaryProperty.Value = 800;
            }

            var writeFunctionCodeProperty = frame.Children.FirstOrDefault(p => p.Name == "WriteFunctionCode")?.Value as EnumValue;
            if (writeFunctionCodeProperty != null)
            {
                writeFunctionCodeProperty.Value = 1;
            }

            var writeBoundaryProperty = frame.Children.FirstOrDefault(p => p.Name == "WriteBoundary")?.Value as IntValue;
            if (writeBoundaryProperty != null)
            {
                writeBoundaryProperty.Value = 800;
            }
        }

        /// <summary>
        /// A null sequence is tolerated and does nothing.
        /// </summary>
        private static void DisableAffectedProperties(IEnumerable<AbstractPropertyViewModel> conditionImpactedProperties)
        {
            conditionImpactedProperties?.ForEach(absProp => absProp.IsPropertyInputEnabled = false);
        }

        /// <summary>
        /// Returns null when a "Driver" object is not an IDriver, or when a non-driver object is
        /// not an IEquipment. Equipment passes its parent driver's internal name as the device type
        /// along with its own name.
        /// </summary>
        private IList<IDictionary<string, object>> ExecuteXmlPropertyConditions(string condtionDeterminerName, object condtionDeterminerData, IEnumerable<AbstractPropertyViewModel> conditionImpactedProperties)
        {
            string deviceTypeName;
            string equipmentName = null;
            var xPathValue = string.Empty;

            if (this.propertyObject.Type == "Driver")
            {
                var driver = this.propertyObject as IDriver;
                if (driver == null)
                {
                    return null;
                }

                deviceTypeName = driver.InternalName;
                xPathValue = this.GetDriverXpathValue(condtionDeterminerName, driver);
            }
            else
            {
                var equipment = this.propertyObject as IEquipment;
                if (equipment == null)
                {
                    return null;
                }

                // A parent that is not an IDriver gives a null device type name.
                deviceTypeName = (equipment.Parent as IDriver)?.InternalName;
                equipmentName = equipment.InternalName;
                xPathValue = this.GetEquipmentXpathValue(condtionDeterminerName, equipment);
            }

            return XmlHelper.GetConditionAffectedProperties(
                condtionDeterminerName,
                condtionDeterminerData,
                this.xmlDirectory,
                deviceTypeName,
                equipmentName,
                p => this.GetConditionData(conditionImpactedProperties.FirstOrDefault(x => x.Name == p)),
                xPathValue);
        }

        /// <summary>
        /// Looks up the target's FlowTypes by the driver's port name, then by the display text of
        /// the selected SioType. Leaves targetFlows null if any step is missing.
        /// </summary>
        private void GetDriverAndTargetFlow(IDriver driver, out IList<string> targetFlows)
        {
            targetFlows = null;
            var targetService = this.unityContainer.Resolve<ITargetService>();

            if (targetService == null || driver == null)
            {
                return;
            }

            var sioTypeProperty = (driver as IPropertyObject)?.Properties?.FirstOrDefault(x => x.Name == "SioType")?.Value as EnumValue;

            if (sioTypeProperty == null)
            {
                return;
            }

            var allFlowsDictionary = targetService?.Target?.TargetDeviceInfo?.FlowTypes;

            if (allFlowsDictionary == null)
            {
                return;
            }

            var selectedSioType = (int)sioTypeProperty.Data;

            // The per-port dictionary is keyed by the item's default display text, not by its
            // numeric value.
            var selectedSioTypeText = sioTypeProperty.EnumItems.FirstOrDefault(x => x.Value == selectedSioType)?.DefaultDisplayText;
            if (!string.IsNullOrEmpty(selectedSioTypeText) && driver.PortName != null &&
                allFlowsDictionary.TryGetValue(driver.PortName, out var selectedPortDictionary))
            {
                // A port entry of any other shape than Dictionary<string, IList<string>> yields no
                // flows.
                var selectedData = selectedPortDictionary as Dictionary<string, IList<string>>;
                if (selectedData == null)
                {
                    return;
                }

                if (selectedData.TryGetValue(selectedSioTypeText, out var typedDictionary))
                {
                    targetFlows = typedDictionary;
                }
            }
        }

        private string GetDriverXpathValue(string condtionDeterminerName, IDriver driver)
        {
            return driver != null ? this.GetObjectXpathValue(condtionDeterminerName, driver.Properties) : string.Empty;
        }

        private string GetEquipmentXpathValue(string condtionDeterminerName, IEquipment euipment)
        {
            return euipment != null ? this.GetObjectXpathValue(condtionDeterminerName, euipment.Properties) : string.Empty;
        }

        /// <summary>
        /// Searches the whole nested property tree and uses the first property with this name.
        /// Returns an empty string for an empty collection or no match, and null when the stored
        /// XPath value is null.
        /// </summary>
        private string GetObjectXpathValue(string propertyName, IPropertyCollection properties)
        {
            if (properties == null || !properties.Any())
            {
                return string.Empty;
            }

            var propertyList = new List<IProperty>();
            CommonHelper.PropertiesDescendantsAndSelf(properties, propertyList);

            var property = propertyList.FirstOrDefault(x => x.Name == propertyName);

            return this.GetXpathValue(property);
        }

        /// <summary>
        /// Only drivers are filtered. The Flow entry's "Value" in the same list instance is
        /// replaced when at least one supported flow remains; otherwise the list is returned
        /// unchanged.
        /// </summary>
        private IList<IDictionary<string, object>> GetTargetSupportedFlowvalues(IList<IDictionary<string, object>> conditionImpactedlist)
        {
            IDictionary<string, object> stringObjmap;
            var list = conditionImpactedlist;
            if (this.propertyObject.Type == "Driver")
            {
                var driver = this.propertyObject as IDriver;
                var flows = this.UpdateDriverFlowType(driver, conditionImpactedlist);
                if (flows != null && flows.Any())
                {
                    stringObjmap = list.FirstOrDefault(x => (x as Dictionary<string, object>)?["Name"].ToString() == "Flow");
                    if (stringObjmap != null)
                    {
                        stringObjmap["Value"] = flows;
                    }
                }
            }

            return list;
        }

        private string GetXpathValue(IProperty property)
        {
            if (property == null)
            {
                return string.Empty;
            }

            // Reads the value that SetXpathValue stores under the "XPathValue" key.
            var xpathValue = property.GetValueOrDefault("XPathValue");
            return xpathValue?.ToString();
        }

        /// <summary>
        /// Each impacted view model named in the result is re-enabled. Enum entries are clamped to
        /// the allowed items; other types are converted and written only when their data changed.
        /// </summary>
        private void SetAffectedPropertiesValues(IEnumerable<AbstractPropertyViewModel> conditionImpactedProperties, IList<IDictionary<string, object>> conditionImpactedlist)
        {
            var abstractPropertyViewModels = conditionImpactedProperties;
            abstractPropertyViewModels?.ForEach(absProp =>
            {
                var choiceBasedValue = conditionImpactedlist.FirstOrDefault(x => (x as Dictionary<string, object>)?["Name"]?.ToString() == absProp.Name);
                if (choiceBasedValue != null)
                {
                    absProp.IsPropertyInputEnabled = true;
                    var type = choiceBasedValue["Type"].ToString();
                    if (type == "Enum")
                    {
                        // The current numeric value comes from an EnumValue or an IntValue; any
                        // other value type counts as 0.
                        var oldValue = 0;
                        if (absProp.Value is EnumValue)
                        {
                            oldValue = ((EnumValue)absProp.Value).Value;
                        }
                        else if (absProp.Value is IntValue)
                        {
                            oldValue = ((IntValue)absProp.Value).Value;
                        }

                        var enumItemsList = choiceBasedValue["Value"] as IEnumerable<IEnumValueItem>;

                        // If the current value is not allowed, the smallest allowed value is used
                        // instead: current 5 with allowed {1,2,3} gives 1. The rules then run
                        // again with this property as the determiner, and the result is applied to
                        // all impacted properties, so properties that depend on it follow the
                        // forced change.
                        if (!enumItemsList.Any(e => e.Value == oldValue))
                        {
                            oldValue = enumItemsList.Min(x => x.Value);

                            this.SetPropertyXpath(absProp.Name, choiceBasedValue);
                            var conditionImpactedProperty =
                                this.ExecuteXmlPropertyConditions(absProp.Name, oldValue, conditionImpactedProperties);

                            this.SetAffectedPropertiesValues(conditionImpactedProperties, conditionImpactedProperty);
                        }

                        this.SetPropertyXpath(absProp.Name, choiceBasedValue);
                        // The value is built with the allowed item list, so the new EnumValue
                        // carries the narrowed items.
                        this.UpdatePropertyValue(absProp, PropertyHelper.GetPropertyValue(oldValue, type, enumItemsList));

                        // The enum view model's item list is refreshed from the new value so it
                        // shows only the allowed items.
                        var enumValue = absProp?.Value as EnumValue;
                        if (enumValue != null)
                        {
                            var enumItems = enumValue.EnumItems;

                            (absProp as EnumPropertyViewModel)?.UpdateEnumItems(enumItems);
                        }
                    }
                    else
                    {
                        // A null "Value" leaves the property enabled but unchanged.
                        var actualValue = choiceBasedValue["Value"];
                        if (actualValue != null)
                        {
                            this.SetPropertyXpath(absProp.Name, choiceBasedValue);
                            var newProperyValue = GetPropertyValue(choiceBasedValue, type, actualValue);

                            // If the value still could not be built for a "List" type, it is built
                            // from the whole result entry.
                            if (newProperyValue == null && type == "List")
                            {
                                newProperyValue = PropertyHelper.GetListValue(choiceBasedValue);
                            }

                            if (absProp.Value is IValueContainer && newProperyValue is IValueContainer)
                            {
                                var oldPropertyValueData = (absProp.Value as IValueContainer).Data;
                                var newPropertyValueData = (newProperyValue as IValueContainer).Data;

                                // Values whose data is equal are not rewritten. When either data
                                // is null, the value is written anyway.
                                if (oldPropertyValueData != null && newPropertyValueData != null)
                                {
                                    if (!oldPropertyValueData.Equals(newPropertyValueData))
                                    {
                                        this.UpdatePropertyValue(absProp, newProperyValue);
                                    }
                                }
                                else
                                {
                                    this.UpdatePropertyValue(absProp, newProperyValue);
                                }
                            }
                            else
                            {
                                this.UpdatePropertyValue(absProp, newProperyValue);
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Converts a plain result value. For "List" it uses a ListValue as it is, or builds one
        /// from the entry when conversion fails.
        /// </summary>
        private static IPropertyValue GetPropertyValue(IDictionary<string, object> choiceBasedValue, string type, object actualValue)
        {
            var newProperyValue = PropertyHelper.GetPropertyValue(actualValue, type, null);

            if (newProperyValue == null && type == "List")
            {
                return actualValue as ListValue ?? PropertyHelper.GetListValue(choiceBasedValue);
            }

            return newProperyValue;
        }

        /// <summary>
        /// Applies only when the current Flow value is -1. It takes the first item of the current
        /// flow list and selects the item with the same display text in the new Flow choices. For
        /// example, a first item shown as "X" whose new item has value 2 sets the Flow to 2.
        /// </summary>
        private void SetDefaultSavedFlowValue(IList<IDictionary<string, object>> conditionImpactedlist, IEnumerable<AbstractPropertyViewModel> abstractconditionImpactedProperties)
        {
            var selectedText = abstractconditionImpactedProperties.FirstOrDefault(x => x.Name == "Flow")?.Value as EnumValue;
            if (selectedText != null && selectedText.Value == -1)
            {
                IEnumValueItem savedRecord = selectedText.EnumItems.First();
                var conditionImpactedlistFLows = conditionImpactedlist != null ? conditionImpactedlist.FirstOrDefault(x => (x as Dictionary<string, object>)?["Name"].ToString() == "Flow") : null;
                // Without a Flow entry in the result, or with no matching display text, the value
                // stays -1.
                if (savedRecord == null || conditionImpactedlistFLows == null)
                {
                    return;
                }

                var selectedRecord = (conditionImpactedlistFLows["Value"] as IList<IEnumValueItem>)?.FirstOrDefault(i => i.DisplayText == savedRecord.DisplayText);
                if (selectedRecord == null)
                {
                    return;
                }

                selectedText.Value = selectedRecord.Value;
            }
        }

        /// <summary>
        /// Stores the XPath on the first property with this name anywhere in the nested tree.
        /// Returns false when the collection is empty or no property matches.
        /// </summary>
        private bool SetObjectXpathValue(string propertyName, IPropertyCollection properties, string xpathvalue)
        {
            if (properties == null || !properties.Any())
            {
                return false;
            }

            var propertyList = new List<IProperty>();
            CommonHelper.PropertiesDescendantsAndSelf(properties, propertyList);

            var isSucess = false;
            var property = propertyList.FirstOrDefault(x => x.Name == propertyName);
            isSucess = this.SetXpathValue(property, xpathvalue);

            return isSucess;
        }

        /// <summary>
        /// A missing, null or empty "XPathValue" in the entry leaves the stored XPath unchanged.
        /// The equipment check and the driver check are independent of each other.
        /// </summary>
        private void SetPropertyXpath(string name, IDictionary<string, object> choiceBasedValue)
        {
            if (this.propertyObject is IEquipment)
            {
                var equipment = this.propertyObject as IEquipment;
                if (choiceBasedValue.TryGetValue("XPathValue", out object value))
                {
                    var strValue = value?.ToString();
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        this.SetObjectXpathValue(name, equipment.Properties, strValue);
                    }
                }
            }

            if (this.propertyObject is IDriver)
            {
                var driver = this.propertyObject as IDriver;
                if (choiceBasedValue.TryGetValue("XPathValue", out object value))
                {
                    var strValue = value?.ToString();
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        this.SetObjectXpathValue(name, driver.Properties, strValue);
                    }
                }
            }
        }

        /// <summary>
        /// Adds or replaces the "XPathValue" additional property that GetXpathValue reads back.
        /// </summary>
        private bool SetXpathValue(IProperty property, string xpathvalue)
        {
            if (property == null)
            {
                return false;
            }

            property.AddOrUpdateAdditionalProperty("XPathValue", xpathvalue);
            return true;
        }

        /// <summary>
        /// Keeps the Flow items whose display text appears in the target's flow names, in the
        /// target's order. For example, target ["A","B"] with items "B","C" gives only the "B"
        /// item. Returns null when there is no Flow entry, no target data, no port name or no
        /// overlap.
        /// </summary>
        private IList<IEnumValueItem> UpdateDriverFlowType(IDriver driver, IList<IDictionary<string, object>> conditionImpactedlist)
        {
            var sclList = conditionImpactedlist;
            var stringObjmap = sclList != null ? sclList.FirstOrDefault(x => (x as Dictionary<string, object>)?["Name"].ToString() == "Flow") : null;
            if (stringObjmap == null)
            {
                return null;
            }

            var enumItemsList = stringObjmap["Value"] as IEnumerable<IEnumValueItem>;
            this.GetDriverAndTargetFlow(driver, out IList<string> targetFlows);

            if (targetFlows == null || enumItemsList == null || driver.PortName == null)
            {
                return null;
            }

            var flows = targetFlows.Join(enumItemsList, t => t, d => d.DisplayText, (t, d) => d)?.ToList();

            if (!flows.Any())
            {
                return null;
            }

            return flows;
        }

        /// <summary>
        /// Writes to the view model's TargetProperty rather than to the view model itself. Does
        /// nothing when either one is null.
        /// </summary>
        private void UpdatePropertyValue(AbstractPropertyViewModel propertyViewModel, IPropertyValue propertyValue)
        {
            if (propertyViewModel == null || propertyViewModel.TargetProperty == null)
            {
                return;
            }

            propertyViewModel.TargetProperty.Value = propertyValue;
        }
    }
}
