/*
 * Builds the property inspector metadata dictionaries for device objects. For a "Target" object it
 * takes the categorization from the property factory, attaches a transfer-type executor to
 * TargetInfo/RuntimeModel, then copies the entries into a new dictionary and sets binding flags
 * from two key lists. For a "Driver" or "Equipment" object it walks the object's default
 * properties and their direct struct children, building metadata that is localised from a
 * per-module XML folder. Along the way it records the names listed in condition paths, marks those
 * entries and then resets their binding types. Both paths finish by removing "OPCSettings" unless
 * the version manager reports an OPC or developer version.
 */
namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Services.Device;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.SharedInterfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Unity;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Devices Module specific metadata provider.
    /// </summary>
    /// <seealso cref="Bellero.SharedInterfaces.Interfaces.IPropertyInspectorMetadataFactory" />
    public class DevicesPropertyInspectorMetadataFactory : IPropertyInspectorMetadataFactory
    {
        /// <summary>
        /// CategoryDefinition is the definition name passed to GetCategorizationInformation for
        /// targets.
        /// </summary>
        private const string CategoryDefinition = "CategoryDefinition";
        private const string PropertyDefinition = "PropertyDefinition";
        /// <summary>
        /// These four names are compared exactly and case-sensitively in
        /// CreateStructPropertyInspectorMetadata, and any property with one of them is given the
        /// IPAddressString presentation type.
        /// </summary>
        private const string IPAddress = "IpAddress";
        private const string EquipmentIPAddress = "IP Address";
        private const string GatewayIpAddress = "GatewayIpAddress";
        private const string ServerIP = "ServerIP";

        private const string IPAddressString = "IPAddressString";

        /// <summary>
        /// Resolved from the Unity container that is found as a resource. It stays null when no
        /// container is present, and then every resource key comes back null.
        /// </summary>
        private readonly IDeviceInfo deviceService;

        /// <summary>
        /// Leaf keys in target categorization that become both binding source and binding target.
        /// </summary>
        private List<string> bindAsSourceAndTargetList;

        /// <summary>
        /// Leaf keys in target categorization that become binding source only.
        /// </summary>
        private List<string> bindAsSourceList;

        /// <summary>
        /// Filled while driver or equipment metadata is built, read by
        /// SetCondtionImpactedProperties, then cleared. Because this state lives on the instance,
        /// two calls on the same instance must not overlap.
        /// </summary>
        private HashSet<string> conditionImpactedProperties;

        private IPropertyFactory propertyFactory;

        private IUnityContainer unityContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicesPropertyInspectorMetadataFactory"/> class.
        /// </summary>
        /// <param name="propertyFactory">The property factory.</param>
        public DevicesPropertyInspectorMetadataFactory(IPropertyFactory propertyFactory)
        {
            this.propertyFactory = propertyFactory;
            this.bindAsSourceAndTargetList = new List<string>()
            {
                "LanguageID",
                "Brightness",
                "ScreenID",
            };

            this.bindAsSourceList = new List<string>()
            {
                "ColorSetID",
            };

            // The as-cast yields null when the resource is missing or of another type, and every
            // later use of the container is null-guarded.
            this.unityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this.deviceService = this.unityContainer?.Resolve<IDeviceInfo>();

            this.conditionImpactedProperties = new HashSet<string>();
        }

        /// <summary>
        /// Creates the categorization metadata.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <returns>Devices PropertyInspector Metadata</returns>
        public Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata(IPropertyObject propertyObject)
        {
            // A null object gives null, and so does any Type other than Target, Driver or
            // Equipment.
            if (propertyObject == null)
            {
                return null;
            }

            var categoryMetadata = new Dictionary<string, PropertyInspectorMetadata>();

            // Type is matched by exact, case-sensitive string comparison.
            if (propertyObject.Type == "Target")
            {
                var targetProperties = this.propertyFactory.GetCategorizationInformation(
                    propertyObject.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable,
                    CategoryDefinition);

                // The executor is set on the factory's entries before they are copied. The copy
                // reuses the same metadata objects, so the executor carries over.
                this.SetConditionalExecutorForTarget(targetProperties);
                this.SetCategorizationMetadata(targetProperties, categoryMetadata);
            }
            else if (propertyObject.Type == "Driver" || propertyObject.Type == "Equipment")
            {
                // For equipment, the module name comes from the parent driver.
                string moduleName = GetDeviceModuleName(propertyObject);
                // Driver and equipment text comes from per-module folders under the application
                // base, for example BelleroData\IOManager\Drivers\<ModuleName>.
                var localizationFilesDirectory = "BelleroData\\IOManager\\Drivers\\";
                string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // With module "Mod", this gives the base directory plus
                // BelleroData\IOManager\Drivers\Mod.
                string xmlDirectoryPath = Path.Combine(baseDirectory, localizationFilesDirectory + moduleName);
                Dictionary<string, string> metaDataDictionary = null;
                // Maps property names to resource keys. It is null when the device service is
                // missing, and GetValueFromDictionary then returns null for every name.
                metaDataDictionary = this.deviceService?.GetPropertyResourceKeys(moduleName, null, null);
                if (propertyObject.Properties != null && propertyObject.Properties.Defaults != null)
                {
                    foreach (var Item in propertyObject.Properties.Defaults)
                    {
                        if (Item != null && !string.IsNullOrEmpty(Item.Name))
                        {
                            string resourceKey = this.GetValueFromDictionary(metaDataDictionary, Item.Name);
                            var childDictionary = new Dictionary<string, PropertyInspectorMetadata>();
                            // Only direct children of a struct are processed. The child names go
                            // in with Add, so a repeated child name throws ArgumentException.
                            if (Item.Type == "Struct")
                            {
                                foreach (var child in Item.Children)
                                {
                                    if (child != null && !string.IsNullOrEmpty(child.Name))
                                    {
                                        string childResourceKey = this.GetValueFromDictionary(metaDataDictionary, child.Name);
                                        childDictionary.Add(child.Name, this.CreateStructPropertyInspectorMetadata(child, propertyObject, childResourceKey, xmlDirectoryPath));
                                    }
                                }
                            }

                            // When a name repeats at the top level, the first property wins and
                            // later ones are skipped.
                            if (!categoryMetadata.ContainsKey(Item.Name))
                            {
                                categoryMetadata.Add(Item.Name, this.CreatePropertyInspectorMetadata(Item, childDictionary, propertyObject, resourceKey, xmlDirectoryPath));
                            }
                        }
                    }
                }

                // This must run after every entry is built, because the names are collected during
                // creation. Clearing afterwards makes the next call start with an empty set.
                this.SetCondtionImpactedProperties(categoryMetadata);
                this.conditionImpactedProperties.Clear();
                // This overrides the binding types on every level that was built here.
                this.GetBindingTypesForDevices(categoryMetadata);
            }
            else
            {
                return null;
            }

            // Runs for both the target path and the device path.
            this.HideOpcSettings(categoryMetadata);

            return categoryMetadata;
        }

        /// <summary>
        /// Sets ResetAndConstant on top-level entries, their children and their grandchildren.
        /// Deeper levels are left untouched.
        /// </summary>
        public void GetBindingTypesForDevices(Dictionary<string, PropertyInspectorMetadata> dictionary)
        {
            if (dictionary?.Values != null)
            {
                foreach (PropertyInspectorMetadata pm in dictionary?.Values)
                {
                    pm.SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant;
                    if (pm.Children != null && pm.Children.Count > 0)
                    {
                        foreach (PropertyInspectorMetadata nestedChildPm in pm.Children.Values)
                        {
                            if (nestedChildPm.Children != null && nestedChildPm.Children.Count > 0)
                            {
                                foreach (PropertyInspectorMetadata nestedChildPm1 in nestedChildPm.Children.Values)
                                {
                                    nestedChildPm1.SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant;
                                }
                            }

                            nestedChildPm.SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the presentation properties.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <returns>Dictionary of metadata</returns>
        public Dictionary<string, PropertyInspectorMetadata> GetPresentationProperties(IPropertyObject propertyObject)
        {
            // Always returns null, whatever the input.
            return null;
        }

        private PropertyInspectorMetadata CreatePropertyInspectorMetadata(
            IProperty item,
            Dictionary<string, PropertyInspectorMetadata> childDictionary,
            IPropertyObject propertyObject,
            string childResourceKey,
            string xmlDirectory)
        {
            // Builds the common metadata first and then attaches the children. For a non-struct
            // property, childDictionary is empty rather than null, so later Children.ContainsKey
            // calls on top-level entries have something to query.
            PropertyInspectorMetadata pm = this.CreateStructPropertyInspectorMetadata(item, propertyObject, childResourceKey, xmlDirectory);
            pm.Children = childDictionary;

            return pm;
        }

        private PropertyInspectorMetadata CreateStructPropertyInspectorMetadata(
            IProperty Item,
            IPropertyObject propertyObject,
            string childResourceKey,
            string xmlDirectory)
        {
            // Every device property gets category 1 and starts with no binding. Binding types are
            // assigned later by GetBindingTypesForDevices.
            PropertyInspectorMetadata pm = new PropertyInspectorMetadata
            {
                CategoryID = 1,
                PropertyResourceKey = childResourceKey,
                IsBindingSource = false,
                IsBindingTarget = false,
                PropertyUniqueIdentifier = Item.Name,
                LocalizationType = LocalizationType.DeviceXml,
                LocalizationResourcePath = xmlDirectory
            };

            // The presentation type is chosen by exact property name. Other names keep the
            // default.
            if (Item.Name == IPAddress || Item.Name == EquipmentIPAddress || Item.Name == GatewayIpAddress || Item.Name == ServerIP)
            {
                pm.PresentationType = IPAddressString;
            }
            else if (Item.Name == "Frames")
            {
                pm.PresentationType = "Frames";
            }
            else if (Item.Name == "CustomSetting")
            {
                pm.PresentationType = "FramesEnum";
            }

            // A property marked Hidden starts out invisible.
            pm.IsPropertyVisibleDefaultValue = !Item.Hidden;

            // Driver objects are cast to IDriver and all other objects to IEquipment. If the cast
            // fails, the conditions are null and no condition is attached.
            var propertyConditions = propertyObject.Type == "Driver" ? ((propertyObject as IDriver)?.PropertyConditions) : ((propertyObject as IEquipment)?.PropertyConditions);

            string conditionChangeParticipantPath = null;
            // The stored value is a comma-separated list of the property names that this
            // property's value affects.
            if (propertyConditions != null && propertyConditions.TryGetValue(Item.Name, out conditionChangeParticipantPath))
            {
                pm.IsConditionalDeterminer = true;
                pm.ConditionChangeParticipantPath = conditionChangeParticipantPath;
                // Each conditional property gets its own executor, bound to this object and this
                // XML folder.
                pm.ConditionExecutor = new DeviceConditionExecutor(this.unityContainer, propertyObject, xmlDirectory);
                this.FindContionImpactedPropertiesList(pm);
            }

            return pm;
        }

        private void FindContionImpactedPropertiesList(PropertyInspectorMetadata propertyInspectorMetadata)
        {
            // For example, "Port,Baud" adds Port and Baud. The set ignores duplicates. Names are
            // not trimmed, so a space after a comma becomes part of the next name.
            foreach (var propertyName in propertyInspectorMetadata.ConditionChangeParticipantPath.Split(new[] { ',' }))
            {
                this.conditionImpactedProperties.Add(propertyName);
            }
        }

        private string GetDeviceModuleName(IPropertyObject propertyObject)
        {
            // Equipment uses the module name of its parent driver. The result is null when the
            // casts fail.
            return propertyObject.Type == "Driver" ? (propertyObject as IDriver)?.ModuleName : ((propertyObject as IEquipment)?.Parent as IDriver)?.ModuleName;
        }

        private string GetValueFromDictionary(Dictionary<string, string> dict, string key)
        {
            string value = null;
            // A null dictionary or a missing key both give null.
            dict?.TryGetValue(key, out value);

            return value;
        }

        private void HideOpcSettings(Dictionary<string, PropertyInspectorMetadata> dictionary)
        {
            if (this.unityContainer != null)
            {
                // The version manager is resolved again on each call.
                IVersionManager versionService = this.unityContainer?.Resolve<IVersionManager>();
                // OPCSettings is removed only when the service exists and both flags are false.
                // Without the service it stays.
                if (versionService != null && (!versionService.IsOpc && !versionService.IsDeveloperVersion))
                {
                    if (dictionary.ContainsKey("OPCSettings"))
                    {
                        dictionary.Remove("OPCSettings");
                    }
                }
            }
        }

        private void SetCategorizationMetadata(IDictionary<string, PropertyInspectorMetadata> targetDictionary, Dictionary<string, PropertyInspectorMetadata> parentDictionary)
        {
            // Declared as null first so that the lambda can call itself recursively.
            Action<KeyValuePair<string, PropertyInspectorMetadata>, Dictionary<string, PropertyInspectorMetadata>> SetCategorization = null;

            SetCategorization = (item, childDictionary) =>
            {
                // An entry that has children becomes a category. Its children are rebuilt
                // recursively into a new dictionary, and the category itself is never bindable.
                if (item.Value.Children != null)
                {
                    var categoryName = item.Key;
                    var subCategoryDictionary = new Dictionary<string, PropertyInspectorMetadata>();
                    foreach (var subItem in item.Value.Children)
                    {
                        SetCategorization(subItem, subCategoryDictionary);
                    }

                    var pmCategory = item.Value;
                    pmCategory.IsBindingSource = false;
                    pmCategory.IsBindingTarget = false;
                    pmCategory.Children = subCategoryDictionary;

                    childDictionary.Add(categoryName, pmCategory);
                }
                else
                {
                    // Nested leaves take their flags from the lists. For example, ColorSetID
                    // becomes source only, LanguageID becomes source and target, and anything else
                    // becomes neither.
                    if (this.bindAsSourceList.Exists(x => x == item.Key))
                    {
                        var pm = item.Value;
                        pm.IsBindingSource = true;
                        pm.IsBindingTarget = false;
                        childDictionary.Add(item.Key, pm);
                    }
                    else if (this.bindAsSourceAndTargetList.Exists(x => x == item.Key))
                    {
                        var pm = item.Value;
                        pm.IsBindingSource = true;
                        pm.IsBindingTarget = true;
                        childDictionary.Add(item.Key, pm);
                    }
                    else
                    {
                        var pm = item.Value;
                        pm.IsBindingSource = false;
                        pm.IsBindingTarget = false;
                        childDictionary.Add(item.Key, pm);
                    }
                }
            };

            // Top-level "Name" is skipped. Top-level leaves are always unbindable, so only nested
            // leaves are checked against the lists. A top-level Brightness, for example, ends up
            // with both flags false.
            foreach (var item in targetDictionary)
            {
                if (item.Key == "Name")
                {
                    continue;
                }

                if (item.Value.Children != null)
                {
                    SetCategorization(item, parentDictionary);
                }
                else
                {
                    var pm = item.Value;

                    pm.IsBindingSource = false;
                    pm.IsBindingTarget = false;
                    parentDictionary.Add(item.Key, pm);
                }
            }
        }

        private void SetConditionalExecutorForTarget(IDictionary<string, PropertyInspectorMetadata> targetPropertiesDictionary)
        {
            // Special case where TargetInfo has a special display type
            // Is being forced to do in this way since at the level of PropertyFactoryForClr
            // we don't know the specific module we are working with or where in the properties list it is coming from
            if (targetPropertiesDictionary.ContainsKey("TargetInfo")
                && targetPropertiesDictionary["TargetInfo"].Children.ContainsKey("RuntimeModel"))
            {
                targetPropertiesDictionary["TargetInfo"].Children["RuntimeModel"].ConditionExecutor = new TransferTypeConditionExecutor();
            }
        }

        private void SetCondtionImpactedProperties(Dictionary<string, PropertyInspectorMetadata> dictionary)
        {
            foreach (var property in this.conditionImpactedProperties)
            {
                PropertyInspectorMetadata childParameter;

                // A name is looked up at the top level first. Failing that, it is sought among the
                // children of the first top-level entry that contains it, one level deep only.
                // Names that are found nowhere are skipped.
                if (!dictionary.TryGetValue(property, out childParameter))
                {
                    var keyValue = dictionary.FirstOrDefault(x => x.Value.Children.ContainsKey(property));
                    if (keyValue.Value != null)
                    {
                        childParameter = keyValue.Value.Children[property];
                    }
                    else
                    {
                        continue;
                    }
                }

                childParameter.IsConditionImpacted = true;
            }
        }
    }
}
