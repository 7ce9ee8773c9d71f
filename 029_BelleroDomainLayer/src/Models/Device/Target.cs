/*
 * Implements a serializable target-device data model that holds an id, device info, an identifier
 * and a script table on top of the shared DataModel property machinery. The constructor subscribes
 * to ValidateTargetPropertyEvent so that every such event revalidates all properties, and Dispose
 * removes that subscription through the stored token. Assigning TargetDeviceInfo sets off a chain:
 * TargetId is rebuilt, which raises a "TargetInfo" data change; TargetOSType is copied when the
 * collection defines it; and the runtime EthernetSettings entry is hidden. GetSaveDictionary
 * produces the persisted and binding forms, and GetDependentProperties tells the base which
 * properties to revalidate after a change.
 */
namespace Bellero.DomainLayer.Models.Device
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Constants;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Services;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.ScriptServices.Interfaces.ScriptHost;
    using Bellero.SharedInterfaces.Defines;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using Bellero.SharedInterfaces.Extensions;

    [Serializable]
    internal sealed class Target : DataModel, ITarget
    {
        /// <summary>
        /// Resolved from the service locator on every read rather than cached, and it can be null,
        /// so each caller checks before use.
        /// </summary>
        public IServiceEventHandler EventHandler =>
            DomainServiceLocator.Default.Resolve<IServiceEventHandler>();

        /// <summary>
        /// ID value of the Target model
        /// </summary>
        private int id;

        /// <summary>
        /// script of the Target model
        /// </summary>
        private IScriptTable script;

        /// <summary>
        /// Handle returned by the constructor's subscription and kept so Dispose can unsubscribe.
        /// Without it the subscription would outlive the model and keep calling ValidateProperties
        /// on a disposed instance.
        /// </summary>
        private IEventSubscriptionToken token;

        /// <summary>
        /// Device information of the target
        /// </summary>
        private ITargetDeviceInfo targetDeviceInfo;

        /// <summary>
        /// Identifier for target.
        /// </summary>
        private TargetIdentifier targetId;

        /// <summary>
        ///     Constructor of the Target model
        /// </summary>
        /// <param name="type">Target type</param>
        /// <param name="scriptService">Script service instance</param>
        /// <param name="publisher">event publisher instance</param>
        public Target(string type, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            // Type and BaseType start with the same value.
            this.Type = type;
            this.BaseType = type;
            // The subscription is made only when a handler resolves; otherwise token stays null
            // and Dispose skips unsubscribing.
            if (this.EventHandler != null)
            {
                // The event payload is ignored: every ValidateTargetPropertyEvent revalidates the
                // whole Properties collection.
                this.token = this.EventHandler.Subscribe<ValidateTargetPropertyEvent>(
                    e => { this.ValidateProperties(this.Properties); });
            }
        }

        /// <summary>
        ///     Gets the feedback item identifier
        /// </summary>
        public override string FeedbackItemIdentifier =>
            string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}", this.FeedbackItemType, "Target", 0, 0);

        /// <summary>
        ///     Gets the feedback item type
        /// </summary>
        public override FeedbackItemType FeedbackItemType => FeedbackItemType.Sav;

        /// <summary>
        ///     Property for ID
        /// </summary>
        public int Id
        {
            get => this.id;

            set => this.SetProperty(ref this.id, value, nameof(this.Id));
        }

        /// <summary>
        ///     Gets and sets the Model name
        /// </summary>
        public override string Name
        {
            // Name is not kept in a field; it is read from and written to the property collection
            // under "Name".
            get => this.GetPropertyValue<string>("Name");

            set
            {
                // The old name is captured before the write, and the comparison reads back the
                // stored value. The event therefore fires only on a real change: setting "A" when
                // the name is already "A" publishes nothing.
                var old = this.Name;
                this.SetPropertyValue(value, "Name");
                if (old != this.Name)
                {
                    // The rename event carries the new name, the previous name and this target's
                    // Id.
                    this.EventPublisher.Publish(new TargetRenamedEvent(this.Name, old, this.Id));
                }
            }
        }

        /// <summary>
        ///     Gets the script table for the Target model
        /// </summary>
        public override object Script
        {
            get
            {
                // Reading Script throws ArgumentNullException, with no parameter name, until
                // SetScript has assigned a table.
                if (this.script == null)
                {
                    throw new ArgumentNullException();
                }

                return this.script;
            }
        }

        /// <summary>
        ///     Property for Target platform details
        /// </summary>
        public ITargetDeviceInfo TargetDeviceInfo
        {
            get => this.targetDeviceInfo;
            set
            {
                // When SetProperty reports no change, none of the derived updates below are run.
                if (!this.SetProperty(ref this.targetDeviceInfo, value, nameof(this.TargetDeviceInfo)))
                {
                    return;
                }

                // Assigning TargetId raises a "TargetInfo" data change through its setter.
                this.TargetId = new TargetIdentifier(
                    this.targetDeviceInfo.SeriesName,
                    this.targetDeviceInfo.Model,
                    this.targetDeviceInfo.BaseboardId);

                // TargetOSType is written only when the collection already defines that property;
                // it is never created here.
                if (this.Properties.GetProperty("TargetOSType") != null)
                {
                    this.Properties["TargetOSType"] = value.TargetOS;
                }

                // Runs last, after the identifier and OS type have been updated.
                this.SetEthernetSettingsVisible();
            }
        }

        /// <summary>
        ///     Property for storing TargetId.
        /// </summary>
        public TargetIdentifier TargetId
        {
            get => this.targetId;
            set
            {
                // Unlike TargetDeviceInfo, this setter raises the "TargetInfo" data change even
                // when SetProperty reports no change.
                this.SetProperty(ref this.targetId, value, nameof(this.TargetId));
                // Goes through the override below, so a TargetServiceDataChangedArgs is published
                // before the base handling.
                this.RaiseDataChanged("TargetInfo");
            }
        }

        /// <summary>
        ///     Model name for model helper to use
        /// </summary>
        internal override string ModelName => this.Name;

        /// <summary>
        ///     Set the script instance for the model
        /// </summary>
        /// <param name="scriptTable">IScriptTable instance for model</param>
        public void SetScript(IScriptTable scriptTable)
        {
            // Must be called before Script is read, or the getter throws.
            this.script = scriptTable;
        }

        /// <summary>
        ///     Gets the save dictionary of the Target model
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            // The result always has exactly two keys: "Target", holding the persisted model, and
            // "BindingData", holding the binding view.
            var xMLSaveObj = new Dictionary<string, object>();
            var dataModelSaveObj = new Dictionary<string, object>();
            var bindingDataObj = new Dictionary<string, object>();

            dataModelSaveObj["Type"] = this.Type;
            dataModelSaveObj["TargetId"] = this.TargetId.GetSaveDictionary();
            dataModelSaveObj["Id"] = this.Id;

            bindingDataObj["Type"] = this.Type;
            bindingDataObj["Id"] = this.Id;
            bindingDataObj["Name"] = this.Name;

            var properties = new List<object>();
            var KvP = new Dictionary<string, object>();

            if (this.Properties != null)
            {
                // Only properties that are not at their default and have a non-null value are
                // saved.
                foreach (var p in this.Properties.Where(x => !x.IsDefault && x.Value != null))
                {
                    // Each property's dictionary must contain a "Name" key; the inner loop visits
                    // every entry of that dictionary.
                    var IDicSerial = p.GetSaveDictionary();
                    foreach (var input in IDicSerial)
                    {
                        var choice = new List<object>();
                        // The first time a name is seen it gets a null placeholder, so a property
                        // with no list-valued entry is still listed in the binding data, with
                        // null.
                        var key = IDicSerial["Name"].ToString();
                        if (KvP != null && !KvP.ContainsKey(key))
                        {
                            KvP.Add(key, null);
                        }

                        // For a list-valued entry, only dictionaries whose "Value" is itself a
                        // dictionary are kept, and that filtered list replaces KvP[key]. For
                        // example, [{Value:{…}}, {Value:5}] keeps only the first element. If there
                        // are several list entries, the last one wins.
                        if (input.Value is List<object> choiceList)
                        {
                            foreach (var choiceDic in choiceList)
                            {
                                var tempDic = choiceDic as Dictionary<string, object>;
                                if (tempDic != null && (tempDic.ContainsKey("Value") &&
                                                        tempDic["Value"] is Dictionary<string, object>))
                                {
                                    choice.Add(tempDic);
                                }
                            }

                            KvP[key] = choice;
                        }
                    }

                    // The full, unfiltered property dictionary is the one saved under
                    // "Properties".
                    properties.Add(IDicSerial);
                }

                // The "Properties" keys in both outputs exist only when Properties is non-null;
                // "Children" is added only when PropertyObjects is non-empty.
                dataModelSaveObj.Add("Properties", properties);
                bindingDataObj.Add("Properties", KvP);

                if (this.PropertyObjects != null && this.PropertyObjects.Count > 0)
                {
                    var children = new List<object>();
                    foreach (var child in this.PropertyObjects)
                    {
                        children.Add(child.GetSaveDictionary());
                    }

                    dataModelSaveObj.Add("Children", children);
                }
            }

            xMLSaveObj.Add("Target", dataModelSaveObj);
            xMLSaveObj.Add("BindingData", bindingDataObj);

            return xMLSaveObj;
        }

        /// <summary>
        /// Creates a Target FeedbackItem
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="errorIdentifier">ErrorIdentifier</param>
        /// <returns>FeedbackItem instance</returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // Driver and equipment ids are fixed at 0, which matches the filter in
            // GetExistingErrors and the zeros in FeedbackItemIdentifier.
            return new SystemArchitectureFeedbackItem(
                errorIdentifier,
                Interface.ServiceType.TargetService,
                this.Type,
                0,
                0,
                propertyName);
        }

        /// <summary>
        ///     Disposes the Target model
        /// </summary>
        /// <param name="disposing">Boolean for is called by Dispose or Finalize</param>
        protected override void Dispose(bool disposing)
        {
            // The base dispose runs first, then the validation subscription is removed.
            base.Dispose(disposing);

            if (this.token != null)
            {
                // EventHandler is resolved again here, so the unsubscribe goes to whatever handler
                // the locator returns at disposal time.
                this.EventHandler?.Unsubscribe(this.token);
            }
        }

        /// <summary>
        /// Gets a model property dependencies
        /// </summary>
        /// <param name="propertyName">property name</param>
        /// <returns>string list of dependency properties</returns>
        protected override List<string> GetDependentProperties(string propertyName)
        {
            // Maps a changed property name to the names the base should revalidate. Both ';' and
            // '.' separated forms are matched. Names not listed fall to the OPC helper, which
            // returns the name itself when it is not an OPC setting. For example, "Transfer.Type"
            // gives ["Transfer.IPAddress"], while "WebServer.Enable" gives a list that includes
            // "WebServer.Enable" itself.
            var dependencyList = new List<string>();
            switch (propertyName)
            {
                // The semicolon form maps to a dependency that also uses a semicolon, just as the
                // dotted form further down maps to a dotted one.
                case "Transfer;SecuritySetting":
                    dependencyList.Add("Transfer;SecurityLevel");
                    break;
                case "TargetInfo":
                    AddWindowSettingsProperties(dependencyList);
                    break;
                case "TargetDeviceInfo":
                    dependencyList.Add("TargetInfo.RuntimeSeries");
                    break;
                case "Transfer.Type":
                    dependencyList.Add("Transfer.IPAddress");
                    break;
                case "Transfer.SecuritySetting":
                    dependencyList.Add("Transfer.SecurityLevel");
                    break;
                case "WebServer.Enable":
                    AddWebserverProperties(dependencyList);
                    break;
                case "WebServer.SecuritySetting":
                    dependencyList.Add("WebServer.SecurityLevelForRead");
                    break;
                case "Preferences.EnableHardwareConfiguration":
                    dependencyList.Add("Preferences.HardwareConfigurationSecurityLevel");
                    break;
                case "SecuritySettings.Enable":
                    OnLoadSecuritySettingsDependencyProperty(dependencyList);
                    break;
                case "Ethernet1.DownloadEthernetSettings":
                    OnLoadEthernet1SettingsDependencyProperty(dependencyList);
                    break;
                case "Ethernet2.DownloadEthernetSettings":
                    OnLoadEthernet2SettingsDependencyProperty(dependencyList);
                    break;
                default:
                    this.AddOpcSettingsDependentProerties(propertyName, dependencyList);
                    break;
            }

            return dependencyList;
        }

        /// <summary>
        /// Gets a model's existing errors
        /// </summary>
        /// <param name="propertyName">property name</param>
        /// <returns>list of FeedbackItems</returns>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Selects Sav items with driver and equipment id 0, this target's Type and the given
            // property name. The null-conditional chain yields null when TargetService or its list
            // is null, and the base result is used instead.
            var errors = this.TargetService?.GetFeedbackItemsByType(FeedbackItemType.Sav)
                ?.Cast<SystemArchitectureFeedbackItem>()?.Where(
                    feedback => feedback.DriverID == 0 && feedback.EquipmentID == 0 && feedback.Type == this.Type
                                                       && feedback.PropertyName == propertyName);
            return errors ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Get ignored properties
        /// </summary>
        /// <returns>List of string of ignored properties</returns>
        protected override List<string> GetIgnoredProperties()
        {
            // A new list holding only "RuntimeSeries" is built on every call.
            return new List<string>()
                       {
                           "RuntimeSeries"
                       };
        }

        /// <summary>
        /// Update propertyobject feedback items
        /// </summary>
        /// <param name="propertyObject">IPropertyObject instance</param>
        /// <param name="errs">List of error Ids</param>
        /// <param name="validateProperty">IProperty instance</param>
        /// <param name="parameter">IDictionary parameter</param>
        protected override void UpdatePropertyErrors(
            IPropertyObject propertyObject,
            List<IFeedbackItem> errs,
            IProperty validateProperty,
            IDictionary<string, object> parameter)
        {
            // With no property to validate, errs is left unchanged.
            if (validateProperty == null)
            {
                return;
            }

            // The caller's dictionary must not already contain "TargetService": when it is a
            // Dictionary, Add throws on a duplicate key.
            parameter.Add("TargetService", this.TargetService);
            var validationResult = this.Validate(propertyObject, validateProperty, parameter);
            if (validationResult == null)
            {
                return;
            }

            // Each validation error becomes one feedback item keyed by the property's full name.
            validationResult.ForEach(
                error =>
                    {
                        errs.Add(
                            this.CreateFeedbackItem(validateProperty.GetFullName(), error));
                    });
        }

        /// <summary>
        /// Raises a data changed event for Target
        /// </summary>
        /// <param name="propertyName">string name of the property that changed</param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // Every data change, whatever the property, publishes TargetServiceDataChangedArgs
            // before the base handling.
            this.EventPublisher?.Publish(new TargetServiceDataChangedArgs());
            base.RaiseDataChanged(propertyName);
        }

        private static void AddOpcSettingsProperties(List<string> list)
        {
            list.Add("OPCSettings.SecurityLevelForBrowse");
            list.Add("OPCSettings.SecurityLevelForRead");
            list.Add("OPCSettings.SecurityLevelForReadWrite");
            list.Add("OPCSettings.EnableOPCSetting");
        }

        /// <summary>
        /// The list includes WebServer.Enable itself, so enabling the web server also revalidates
        /// that flag.
        /// </summary>
        private static void AddWebserverProperties(List<string> list)
        {
            list.Add("WebServer.Enable");
            list.Add("WebServer.SecurityLevelForRead");
            list.Add("WebServer.PortNumber");
        }

        private static void AddWindowSettingsProperties(List<string> list)
        {
            list.Add("WindowSettings.WindowWidth");
            list.Add("WindowSettings.WindowHeight");
        }

        private static void OnLoadEthernet1SettingsDependencyProperty(List<string> list)
        {
            list.Add("Ethernet1.IPv4Address");
            list.Add("Ethernet1.IPv4SubnetMask");
            list.Add("Ethernet1.IPv4DefaultGateway");
            list.Add("Ethernet1.DNSIPv4Address");
        }

        private static void OnLoadEthernet2SettingsDependencyProperty(List<string> list)
        {
            list.Add("Ethernet2.IPv4Address");
            list.Add("Ethernet2.IPv4SubnetMask");
            list.Add("Ethernet2.IPv4DefaultGateway");
            list.Add("Ethernet2.DNSIPv4Address");
        }

        private static void OnLoadSecuritySettingsDependencyProperty(List<string> list)
        {
            list.Add("Transfer.SecurityLevel");
            list.Add("Preferences.HardwareConfigurationSecurityLevel");
            list.Add("OPCSettings.SecurityLevelForBrowse");
            list.Add("OPCSettings.SecurityLevelForRead");
            list.Add("WebServer.SecurityLevelForRead");
            list.Add("OPCSettings.SecurityLevelForReadWrite");
        }

        /// <summary>
        /// For targets that have Ethernet1 settings, hides the EthernetSettings child under the
        /// runtime-data preference and removes its binding.
        /// </summary>
        private void SetEthernetSettingsVisible()
        {
            // When the target has no Ethernet1 settings of its own, the runtime EthernetSettings
            // entry stays as it is.
            if (!this.Properties.Any(x => x.Name == "Ethernet1"))
            {
                return;
            }

            // Nothing happens unless the "Preferences;KeepRuntimeData" value is a property
            // collection that contains an EthernetSettings entry.
            if (this.Properties["Preferences;KeepRuntimeData"] is IPropertyCollectionCore runtimeData)
            {
                var ethernetSettings = runtimeData.FirstOrDefault(x => x.Name.Equals("EthernetSettings"));
                if (ethernetSettings != null)
                {
                    ethernetSettings.Hidden = true;
                    ethernetSettings.Bindable = Bindable.None;
                }
            }
        }

        /// <summary>
        /// Any of the five OPC names expands to the four OPC properties; any other name maps to
        /// itself, so "Foo.Bar" gives ["Foo.Bar"].
        /// </summary>
        private void AddOpcSettingsDependentProerties(string propertyName, List<string> list)
        {
            if (propertyName == "OPCSettings.EnableOPCSetting"
                || propertyName == "OPCSettings.SecuritySetting"
                || propertyName == "OPCSettings.SecurityLevelForBrowse"
                || propertyName == "OPCSettings.SecurityLevelForRead"
                || propertyName == "OPCSettings.SecurityLevelForReadWrite")
            {
                AddOpcSettingsProperties(list);
            }
            else
            {
                list.Add(propertyName);
            }
        }
    }
}
