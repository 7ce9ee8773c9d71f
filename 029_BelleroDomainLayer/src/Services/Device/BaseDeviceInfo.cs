namespace Bellero.DomainLayer.Services.Device
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Constants;
    using Helpers;
    using Interface;
    using Interface.Models;
    using Interface.Models.Device;
    using Interface.Services.Device;
    using Interfaces;
    using Interfaces.Device;
    using Models;
    using Models.Device;
    using Mvp.Xml.XInclude;
    using SharedInterfaces.Interfaces;
    using Utilities;

    /// <summary>
    /// Wraps the loader so that every consumer waits on initialization before touching the
    /// catalogue data.
    /// </summary>
    internal partial class BaseDeviceInfo : IAsyncInitialization
    {
        /// <summary>
        /// string used for file names
        /// </summary>
        private static string hmiInfoFileNameBase = string.Empty;

        /// <summary>
        /// Information required for Asynchronous calls
        /// </summary>
        private InternalAsyncLoader _asyncLoader;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseDeviceInfo"/> class.
        /// </summary>
        /// <param name="resourceManager">resourceManager object</param>
        /// <param name="plcAccessor">plc information accessor</param>
        internal BaseDeviceInfo(IResourceManager resourceManager, IPLCDeviceInformationAccessor plcAccessor)
        {
            _asyncLoader = new InternalAsyncLoader(resourceManager, plcAccessor);
            // Loading starts as soon as the object is built. Callers reach the data only through
            // AsyncLoader, which waits on this task.
            Initialization = _asyncLoader.InitializeAsync();
        }
        #endregion
        /// <summary>
        /// Returns the under-lying initialiser task.
        /// </summary>
        public Task Initialization { get; private set; }

        /// <summary>
        /// Returns the real underlying loading class.
        /// Will wait for loading to complete and ensure the data is loaded first.
        /// </summary>
        protected InternalAsyncLoader AsyncLoader
        {
            get
            {
                // Blocks the caller until both loads finish. If loading threw, every access here
                // throws the wrapped AggregateException, not just the first one.
                Initialization.Wait();
                return _asyncLoader;
            }
        }

        /// <summary>
        /// Inner class containing actual implementation.
        /// </summary>
        protected partial class InternalAsyncLoader : IDeviceInfoInternal, IDeviceInfo
        {
            /// <summary>
            /// target info device dictionary
            /// </summary>
            public Dictionary<TargetIdentifier, ITargetDeviceInfo> _targets;

            /// <summary>
            /// Default locale of the Driver description xml
            /// </summary>
            private const string DefaultLocaleDriverXml = "Driver.en-US";

            /// <summary>
            /// "Driver"
            /// </summary>
            private const string DriverFile = "Driver.";

            /// <summary>
            /// "Drivers"
            /// </summary>
            private const string Drivers = "Drivers";

            /// <summary>
            /// "Driver.xml"
            /// </summary>
            private const string DriverXml = "Driver.xml";

            /// <summary>
            /// "1"
            /// </summary>
            private const string EnableString = "1";

            /// <summary>
            /// "Feature"
            /// </summary>
            private const string Feature = "Feature";

            /// <summary>
            /// "ID"
            /// </summary>
            private const string ID = "ID";

            /// <summary>
            /// "Limit"
            /// </summary>
            private const string Limit = "Limit";

            /// <summary>
            /// "Name"
            /// </summary>
            private const string Name = "Name";

            /// <summary>
            /// "StringID"
            /// </summary>
            private const string StringId = "StringID";

            /// <summary>
            /// "Field"
            /// </summary>
            private const string TagNameField = "Field";

            /// <summary>
            /// "Group"
            /// </summary>
            private const string TagNameGroup = "Group";

            /// <summary>
            /// "String"
            /// </summary>
            private const string TagNameString = "String";

            /// <summary>
            /// "Type"
            /// </summary>
            private const string Type = "Type";

            /// <summary>
            /// The Xpath to q the display name for the feature name as "DisplayName"
            /// </summary>
            private const string XPATH_Feature_DisplayName = "Feature[@Name='DisplayName']/Limit";

            /// <summary>
            /// The Xpath to q the feature with the Feature name
            /// </summary>
            private const string XPath_Format_Feature = "Feature[@Name='{0}']";

            /// <summary>
            /// Xpath to query the target type attribute for the device model.
            /// </summary>
            private const string XPATH_Format_Models = "/Models/Model[@Name=\"{0}\"]";

            /// <summary>
            /// XPATH to fetch the String Node
            /// </summary>
            private const string XPATH_STRINGNODE = @"Identity/String";

            /// <summary>
            /// Dictionary containing the model names and the corresponding model Information.
            /// </summary>
            private Dictionary<string, ModelInformation> _modelInfoList;

            /// <summary>
            /// The resource manager associated with the target.
            /// </summary>
            private IResourceManager _resourceManager;

            /// <summary>
            /// Dictionary containing the Series names and the corresponding Runtime Series Information.
            /// </summary>
            private Dictionary<string, RuntimeSeriesInformation> _runtimeInfoList;

            /// <summary>
            /// The access for the plc information for the runtime load operation.
            /// </summary>
            private IPLCDeviceInformationAccessor plcInfoAccessor;
            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="InternalAsyncLoader"/> class.
            /// </summary>
            /// <param name="resourceManager">The resource manager for the target.</param>
            /// <param name="plcAccessor">PLC information accessor.</param>
            public InternalAsyncLoader(IResourceManager resourceManager, IPLCDeviceInformationAccessor plcAccessor)
            {
                // The three dictionaries are created empty here and filled only during
                // initialization.
                this._modelInfoList = new Dictionary<string, ModelInformation>();
                this._runtimeInfoList = new Dictionary<string, RuntimeSeriesInformation>();
                this._targets = new Dictionary<TargetIdentifier, ITargetDeviceInfo>();
                this._resourceManager = resourceManager;
                this.plcInfoAccessor = plcAccessor;
            }

            /// <summary>
            /// Performs the actual Initialization
            /// </summary>
            /// <returns>Returns the initialization task.</returns>
            public async Task InitializeAsync()
            {
                string infoFolder = Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "DeviceInfo");
                // Sets the static file base before either task starts. GetTargetSeries reads it,
                // so it must be in place before any series display name is resolved.
                InitializedInfoFileNameBase(infoFolder);
                // The model catalogue and the PLC catalogue load in parallel. They write to
                // separate state, the local dictionaries and the PLC accessor, so neither task
                // waits on the other.
                await Task.WhenAll(new[] 
                {
                    Task.Run(() => InitializeModelInfo(infoFolder)),
                    Task.Run(() => InitializePlcInfo(infoFolder))
                }).ConfigureAwait(continueOnCapturedContext: false);                                       
            }
            #endregion
            private void InitializedInfoFileNameBase(string infoFolder)
            {
                string hmiInfoFileName = Path.Combine(infoFolder, @"HMIDeviceInfo.xml");
                // Cuts the extension but keeps its dot: the length minus 4 (".xml") plus 1 turns
                // "…\DeviceInfo\HMIDeviceInfo.xml" into "…\DeviceInfo\HMIDeviceInfo.". This keeps
                // the same trailing-dot form as FileNameBase at line 851, and the
                // language-conversion helper receives both.
                BaseDeviceInfo.hmiInfoFileNameBase = hmiInfoFileName.Substring(0, hmiInfoFileName.Length - Path.GetExtension(hmiInfoFileName).Length + 1);
            }

            /// <summary>
            /// Model Names to Model Information Dictionary.
            /// </summary>
            public IDictionary<string, ModelInformation> ModelInfoList
            {
                get
                {
                    return this._modelInfoList;
                }
            }

            /// <summary>
            ///  Series Names to Series Information Dictionary.
            /// </summary>
            public IDictionary<string, RuntimeSeriesInformation> RuntimeInfoList
            {
                get
                {
                    return this._runtimeInfoList;
                }
            }

            /// <summary>
            /// Get Plc driver and equipment info for a model name
            /// </summary>
            /// <param name="driverInternalName">Plc driver Name (case sensitive)</param>
            /// <param name="equipmentInternalName">Plc equipment name (case sensitive)</param>
            /// <returns>PlcModelInformation object for a PLC</returns>
            public IPlcDeviceInfo GetPlcDeviceInfoFromInternalName(string driverInternalName, string equipmentInternalName)
            {
                // The current language is passed so that the accessor returns localized names.
                IDictionary<string, object> info = this.plcInfoAccessor.GetPlcDeviceInfoFromInternalName(driverInternalName, equipmentInternalName, this._resourceManager.GetCurrentLanguage());
                // The accessor signals "not found" with an empty dictionary. On success, all five
                // keys are read and the cast at SupportedPorts requires a PortType value.
                if (!info.Any())
                {
                    return null;
                }

                return new PlcDeviceInfo()
                {
                    DriverInternalName = info["DriverInternalName"] as string,
                    EquipmentInternalName = info["EquipmentInternalName"] as string,
                    SupportedPorts = (PortType)info["SupportedPorts"],
                    SeriesName = info["SeriesName"] as string,
                    ModelName = info["ModelName"] as string
                };
            }

            /// <summary>
            /// Get Target device info from target identifier
            /// </summary>
            /// <param name="id">The target identifier for look up</param>
            /// <returns>Returns the target information.</returns>
            public ITargetDeviceInfo GetTargetDeviceInfo(TargetIdentifier id)
            {
                ITargetDeviceInfo ret = null;
                // An unknown identifier gives null and does not throw.
                if (this._targets.TryGetValue(id, out ret))
                {
                    return ret;
                }

                return null;
            }

            /// <summary>
            /// Returns the TargetDeviceInfo object for the given series and model name from the model info list.
            /// </summary>
            /// <param name="seriesName">Name of the series to which this model belongs to</param>
            /// <param name="modelName">Model Name</param>
            /// <returns>TargetDeviceInfo if the series and model name exists, otherwise null.</returns>
            public ITargetDeviceInfo GetTargetDeviceInfo(string seriesName, string modelName)
            {
                TargetDeviceInfo targetDeviceInfo = null;
                if (this._runtimeInfoList.ContainsKey(seriesName))
                {
                    string xpath = string.Format(CultureInfo.InvariantCulture, XPATH_Format_Models, modelName);
                    // There is no break. If the model appears in several platforms of the series,
                    // each match rebuilds the object and the last one is returned.
                    foreach (var kvp in this._runtimeInfoList[seriesName].ModelInfoList)
                    {
                        string platformName = kvp.Value;
                        if (this._modelInfoList[platformName].MdlNode != null)
                        {
                            XPathNavigator modelNode = this._modelInfoList[platformName].MdlNode.SelectSingleNode(xpath);
                            if (modelNode != null)
                            {
                                // The node is swapped for its language-converted form, so
                                // attribute and feature values below follow the current language.
                                modelNode = Bellero.DomainLayer.Helpers.Common.XDocLangConversionNode(modelNode, this._modelInfoList[platformName].FileNameBase, this._resourceManager.GetCurrentLanguage());

                                if (modelNode != null)
                                {
                                    targetDeviceInfo = new TargetDeviceInfo()
                                    {
                                        SeriesName = seriesName,
                                        Model = modelName,
                                        ModelDisplayName = this.GetTargetModels(seriesName).Where(x => x.Name == modelName).Select(x => x.DisplayName).FirstOrDefault(),
                                        SeriesCode = modelNode.GetAttribute("SeriesCode", string.Empty),
                                        BaseboardId = modelNode.GetAttribute("BaseboardId", string.Empty),
                                        OutputModelName = modelNode.GetAttribute("OutputModelName", string.Empty),
                                    };

                                    // OuterXml is reparsed as a standalone document. This is why
                                    // the XPaths used by the setters start at "Model/…" and not at
                                    // "/Models/Model".
                                    SetTargetDeviceInfoProperties(modelNode.OuterXml, ref targetDeviceInfo);
                                }
                            }
                        }
                    }
                }

                return targetDeviceInfo;
            }

            /// <summary>
            /// This method is used to get target models.
            /// </summary>
            /// <param name="seriesName">Series Name</param>
            /// <returns>Returns all the target models</returns>
            public IEnumerable<IDisplayInfo> GetTargetModels(string seriesName)
            {
                List<IDisplayInfo> displayInfoModels = new List<IDisplayInfo>();
                // A null or empty series, or an unknown one, gives an empty list and never null.
                if (string.IsNullOrEmpty(seriesName))
                {
                    return displayInfoModels;
                }

                RuntimeSeriesInformation runtimeSeriesInformation;
                if (!this._runtimeInfoList.TryGetValue(seriesName, out runtimeSeriesInformation))
                {
                    return displayInfoModels;
                }

                foreach (var assoc in runtimeSeriesInformation.ModelInfoList)
                {
                    string modelInfoKey = assoc.Value;
                    if (this._modelInfoList[modelInfoKey].MdlNode != null)
                    {
                        foreach (XPathNavigator target in
                            this._modelInfoList[modelInfoKey].MdlNode.Select("//Models/Model"))
                        {
                            string modelName = target.GetAttribute(Name, string.Empty);
                            if (!string.IsNullOrEmpty(modelName))
                            {
                                // The Identity display name is the default. The Display module's
                                // DisplayName feature below replaces it when present.
                                string modelDisplayName = (Bellero.DomainLayer.Helpers.Common.XPathQuery(Bellero.DomainLayer.Helpers.Common.XDocLangConversionNode(target, this._modelInfoList[modelInfoKey].FileNameBase, this._resourceManager.GetCurrentLanguage()), "Identity/DisplayName/text()"));

                                XPathNavigator modules = Bellero.DomainLayer.Helpers.Common.XDocLangConversionNode(target, this._modelInfoList[modelInfoKey].FileNameBase, this._resourceManager.GetCurrentLanguage());
                                if (modules.SelectSingleNode("Modules/Module[@Name='Display']") != null)
                                {
                                    // Only the first Display module that has a DisplayName feature
                                    // is used.
                                    foreach (XPathNavigator modulesNode in modules.Select("Modules/Module[@Name='Display']"))
                                    {
                                        XPathNavigator displayNameFeature = modulesNode.SelectSingleNode(XPATH_Feature_DisplayName);
                                        if (displayNameFeature != null)
                                        {
                                            modelDisplayName = displayNameFeature.InnerXml;
                                            break;
                                        }
                                    }
                                }

                                // A model without a Name attribute is skipped entirely.
                                displayInfoModels.Add(new DisplayInfo(modelName, modelDisplayName));
                            }
                        }
                    }
                }

                return displayInfoModels;
            }

            /// <summary>
            /// This method is used to get supported target series.
            /// </summary>
            /// <returns>Returns supported target series</returns>
            public IEnumerable<IDisplayInfo> GetTargetSeries()
            {
                List<IDisplayInfo> displayInfoSeries = new List<IDisplayInfo>();
                foreach (var series in this._runtimeInfoList)
                {
                    // Series names are converted with the static HMIDeviceInfo base, unlike
                    // models, which use their own file's base.
                    string seriesDisplayName = Bellero.DomainLayer.Helpers.Common.XPathQuery(Bellero.DomainLayer.Helpers.Common.XDocLangConversionNode(series.Value.RtNode, BaseDeviceInfo.hmiInfoFileNameBase, this._resourceManager.GetCurrentLanguage()), "Identity/DisplayName/text()");
                    displayInfoSeries.Add(new DisplayInfo(series.Key, seriesDisplayName));
                }

                return displayInfoSeries;
            }

            /// <summary>
            /// This method Gets the Alarm group Limit
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">Limit Dictionary.</param>
            private static void GetAlarmGroupLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='AlarmGroup']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NumberOfGroups"));
                    SetLimit(ref systemLimits, feature, "NumberOfGroups");
                }
            }

            /// <summary>
            /// This method gets Alarm Record limits.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">The System limit dictionary.</param>
            private static void GetAlarmRecordLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='AlarmRecord']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NumberOfAlarmsPerGroup"));
                    SetLimit(ref systemLimits, feature, "NumberOfAlarmsPerGroup");
                }
            }

            /// <summary>
            /// This method returns the limit information for the converter
            /// </summary>
            /// <param name="systemLimits">The System Limits</param>
            private static void GetConvertersLimit(ref Dictionary<string, int> systemLimits)
            {
                // This is a fixed value and is not read from the model file.
                systemLimits.Add(@"NoOfConverters", 1024);
            }

            /// <summary>
            /// This method gets the limit for drivers
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">System limits.</param>
            private static void GetDriversLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='Connections']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfConnections"));
                    SetLimit(ref systemLimits, feature, "NoOfConnections");
                }
            }

            /// <summary>
            /// This method gets the limit for equipment.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">System limits.</param>
            private static void GetEquipmentsLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='IOManager']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfEquipments"));
                    SetLimit(ref systemLimits, feature, "NoOfEquipments");
                }
            }

            /// <summary>
            /// Gets the limit for the graphical panels.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">System limits.</param>
            private static void GetGraphicalPanelsLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='GraphicalPanels']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfPages"));
                    SetLimit(ref systemLimits, feature, "NoOfPages");

                    var feature2 = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfContents"));
                    if (feature2 == null)
                    {
                        // When NoOfContents is absent, the NoOfPages feature node is reused, so
                        // both limits take the same number.
                        SetLimit(ref systemLimits, feature, "NoOfContents");
                    }
                    else
                    {
                        SetLimit(ref systemLimits, feature2, "NoOfContents");
                    }

                    var feature3 = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NumberOfObjectsPerPage"));
                    SetLimit(ref systemLimits, feature3, "NumberOfObjectsPerPage");

                    var feature4 = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NumberOfPopups"));
                    SetLimit(ref systemLimits, feature4, "NumberOfPopups");
                }
            }

            /// <summary>
            /// This method gets the limit for language service.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">System limits.</param>
            private static void GetLanguageServiceLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='LanguageService']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfLanguages"));
                    SetLimit(ref systemLimits, feature, "NoOfLanguages");

                    var feature2 = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfLanguageIDS"));
                    SetLimit(ref systemLimits, feature2, "NoOfLanguageIDS");
                }
            }

            /// <summary>
            /// This method gets the limit for Logging group.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">System limits.</param>
            private static void GetLoggingGroupLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='LoggingGroup']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfLoggingGroups"));
                    SetLimit(ref systemLimits, feature, "NoOfLoggingGroups");
                }
            }

            /// <summary>
            /// This method gets the limit for logging records.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">System limits.</param>
            private static void GetLoggingRecordLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='LoggingRecord']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfLoggingRecords"));
                    SetLimit(ref systemLimits, feature, "NoOfLoggingRecords");
                }
            }

            /// <summary>
            /// This method gets the limit for recipe service.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">System limits.</param>
            private static void GetRecipeServiceLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='RecipeService']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfFamilies"));
                    SetLimit(ref systemLimits, feature, "NoOfFamilies");

                    var feature2 = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfRecipes"));
                    SetLimit(ref systemLimits, feature2, "NoOfRecipes");

                    var feature3 = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfRecipeGroups"));
                    SetLimit(ref systemLimits, feature3, "NoOfRecipeGroups");

                    var feature4 = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfRecipeIngredients"));
                    SetLimit(ref systemLimits, feature4, "NoOfRecipeIngredients");
                }
            }

            /// <summary>
            /// This method gets the limit for User groups.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">System limits.</param>
            private static void GetUserGroupsLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='UserGroups']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfUserGroups"));
                    SetLimit(ref systemLimits, feature, "NoOfUserGroups");
                }
            }

            /// <summary>
            /// THis method gets the limit for users.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">System limits.</param>
            private static void GetUsersLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='Users']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfUsers"));
                    SetLimit(ref systemLimits, feature, "NoOfUsers");
                }
            }

            /// <summary>
            /// This method gets the limit for Variables.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <param name="systemLimits">System limits.</param>
            private static void GetVariablesLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='Variables']"))
                {
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfVariables"));
                    SetLimit(ref systemLimits, feature, "NoOfVariables");
                }
            }

            /// <summary>
            /// This method from the featurenode value set to the Limit variable in the systemLimits dictionary with the given Name.
            /// </summary>
            /// <param name="systemLimits">The dictionary which stores the limits for all the features</param>
            /// <param name="featureNode">The featureNode from XMl</param>
            /// <param name="name">The feature name</param>
            private static void SetLimit(ref Dictionary<string, int> systemLimits, XElement featureNode, string name)
            {
                if (featureNode != null)
                {
                    var attr = featureNode.Attribute(Limit);
                    int limit;
                    if (attr != null && int.TryParse(attr.Value, out limit))
                    {
                        // Add throws on a repeated key. A model with two modules of the same name
                        // that both carry the feature would fail here. An unparsable or missing
                        // Limit leaves the key absent instead of defaulting it.
                        systemLimits.Add(name, limit);
                    }
                }
            }

            /// <summary>
            /// This method gets the flow feature.
            /// </summary>
            /// <param name="element">target module element.</param>
            /// <param name="flow">The flow.</param>
            /// <returns>Returns flow list for the SIO type.</returns>
            private IList<string> GetFlowFeature(XElement element, string flow)
            {
                var feature = element.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, flow));
                if (feature != null)
                {
                    string limit = feature.Attribute(Limit)?.Value;
                    if (!string.IsNullOrEmpty(limit))
                    {
                        // A pipe-separated Limit becomes one entry per value, so "A|B" becomes
                        // ["A","B"]. A value with no pipe becomes a one-item list. An empty or
                        // missing Limit gives null.
                        return limit.Contains("|") ? limit.Split('|') : new List<string> { limit };
                    }
                }

                return null;
            }

            /// <summary>
            /// This method gets the flow type. 
            /// </summary>
            /// <param name="comport1">COM port1 element list.</param>
            /// <returns>returns flow types dictionary for the supported SIO types.</returns>
            private IDictionary<string, IList<string>> GetFlowTypes(IEnumerable<XElement> comport1)
            {
                IDictionary<string, IList<string>> flowTypes = new Dictionary<string, IList<string>>();
                foreach (var element in comport1)
                {
                    IList<string> flowRS232 = GetFlowFeature(element, "Flow");
                    if (flowRS232 != null)
                    {
                        // The keys are fixed per feature name. If the same port module appears
                        // twice with the same flow feature, Add throws.
                        flowTypes.Add("RS232C", flowRS232);
                    }

                    IList<string> flowRS422485_2 = GetFlowFeature(element, "Flow1");
                    if (flowRS422485_2 != null)
                    {
                        flowTypes.Add("RS422-485-2", flowRS422485_2);
                    }

                    IList<string> flowRS422485_4 = GetFlowFeature(element, "Flow2");
                    if (flowRS422485_4 != null)
                    {
                        flowTypes.Add("RS422-485-4", flowRS422485_4);
                    }
                }

                return flowTypes;
            }

            /// <summary>
            /// This method gets the SIO type for the feature
            /// </summary>
            /// <param name="featureNode">The feature Element.</param>
            /// <returns>Returns the SIO Type value from feature element,if it's available else returns blank string.</returns>
            private string GetSioFeature(XElement featureNode)
            {
                bool isAvailable = false;

                if (featureNode != null)
                {
                    var isAvailableAttr = featureNode.Attribute("IsAvailable");
                    // The feature counts only when IsAvailable parses as true. False, missing or
                    // unparsable values all give the empty string.
                    if (isAvailableAttr != null && bool.TryParse(isAvailableAttr.Value, out isAvailable))
                    {
                        if (isAvailable)
                        {
                            // If available but there is no Type attribute, the result is null.
                            // Callers filter it out with IsNullOrWhiteSpace.
                            return featureNode.Attribute(Type)?.Value;
                        }
                    }
                }

                return string.Empty;
            }

            /// <summary>
            /// This method gets the speed feature.
            /// </summary>
            /// <param name="element">target module element.</param>
            /// <param name="speed">The speed.</param>
            /// <returns>Returns speed list for the supported SIO type.</returns>
            private IList<string> GetSpeedFeature(XElement element, string speed)
            {
                // Null-safe, so a missing Speed feature gives null. The "speed" argument is not
                // used, because the element is already the feature.
                string sioLimit = element?.Attribute(Limit)?.Value;
                if (!string.IsNullOrEmpty(sioLimit))
                {
                    return sioLimit.Contains("|") ? sioLimit.Split('|') : new List<string> { sioLimit };
                }

                return null;
            }

            /// <summary>
            /// This method Gets System Limits from ModelInfo XML
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <returns>Returns the System Limits Dictionary.</returns>
            private Dictionary<string, int> GetSystemLimits(XDocument doc)
            {
                //initialise the limit storage
                var systemLimits = new Dictionary<string, int>();

                // Each helper adds different keys, so the order does not matter for the result. A
                // key from an absent module is just missing from the dictionary.
                GetAlarmGroupLimit(doc, ref systemLimits);
                GetAlarmRecordLimit(doc, ref systemLimits);
                GetVariablesLimit(doc, ref systemLimits);
                GetGraphicalPanelsLimit(doc, ref systemLimits);
                GetLanguageServiceLimit(doc, ref systemLimits);
                GetRecipeServiceLimit(doc, ref systemLimits);
                GetLoggingGroupLimit(doc, ref systemLimits);
                GetUserGroupsLimit(doc, ref systemLimits);
                GetUsersLimit(doc, ref systemLimits);
                GetLoggingRecordLimit(doc, ref systemLimits);
                GetTargetLoggingRecordLimit(doc, ref systemLimits);
                GetDriversLimit(doc, ref systemLimits);
                GetEquipmentsLimit(doc, ref systemLimits);
                GetConvertersLimit(ref systemLimits);

                return systemLimits;
            }

            /// <summary>
            /// This method gets the Devicelog limit from the model Info.
            /// </summary>
            /// <param name="doc">The XDocument.</param>
            /// <param name="systemLimits">System Limits.</param>
            private void GetTargetLoggingRecordLimit(XDocument doc, ref Dictionary<string, int> systemLimits)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='TargetLoggingRecord']"))
                {
                    var feature2 = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "NoOfTargetLoggingRecords"));
                    SetLimit(ref systemLimits, feature2, "NoOfTargetLoggingRecords");
                }
            }

            /// <summary>
            /// This method gets the target OS.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <returns>Returns the Target OS</returns>
            private string GetTargetOS(XDocument doc)
            {
                var os = doc.XPathSelectElement("Model")?.Attribute("Category");
                if (os != null)
                {
                    // The comparison is ordinal and case-sensitive. Any other Category value, or
                    // none at all, gives the empty string.
                    if (os.Value.Equals("Advance"))
                    {
                        return "Linux";
                    }

                    if (os.Value.Equals("Open"))
                    {
                        return "Window";
                    }
                }

                return string.Empty;
            }

            /// <summary>
            /// This method gets the target types,could be either Device or PC.
            /// </summary>
            /// <param name="doc">The XDocument</param>
            /// <returns>Returns the Target type.</returns>
            private string GetTargetType(XDocument doc)
            {
                var targetType = doc.XPathSelectElement("Model")?.Attribute("TargetType");
                if (targetType == null)
                {
                    // A missing Model element or attribute gives the empty string, never null.
                    return string.Empty;
                }

                return targetType.Value;
            }

            /// <summary>
            /// Initializes model information, i.e. counts and maximums etc.
            /// </summary>
            /// <param name="infoFolder">Device info folder.</param>
            /// <exception cref="System.Exception">Whenever HMIDeviceInfo is invalid.</exception>
            private void InitializeModelInfo(string infoFolder)
            {
                try
                {
                    XPathDocument hmiInfoDoc = new XPathDocument(Path.Combine(infoFolder, @"HMIDeviceInfo.xml"));
                    foreach (XPathNavigator runtimeSeries in hmiInfoDoc.CreateNavigator().Select("/RuntimeDevices/RuntimeSeries"))
                    {
                        string seriesName = runtimeSeries.GetAttribute(Name, string.Empty);
                        RuntimeSeriesInformation rtInfo = new RuntimeSeriesInformation()
                        {
                            RtNode = runtimeSeries
                        };

                        // Dictionary.Add throws on a repeated series name. The exception is
                        // rethrown at line 877 and fails the whole initialization.
                        this._runtimeInfoList.Add(seriesName, rtInfo);
                    }

                    foreach (var series in this._runtimeInfoList)
                    {
                        RuntimeSeriesInformation rtInfo = series.Value;

                        foreach (XPathNavigator model in rtInfo.RtNode.Select("Models"))
                        {
                            string mdlInfoName = model.GetAttribute(Name, string.Empty);
                            XPathNavigator mdlNode = null;

                            // A model info file shared by several series is parsed only once.
                            // Later series reuse the same ModelInformation entry.
                            if (!this._modelInfoList.ContainsKey(mdlInfoName))
                            {
                                string mdlInfoFile = Path.Combine(infoFolder, mdlInfoName + ".xml");
                                try
                                {
                                    // XInclude directives in the model file are expanded while it
                                    // is read. Included content is therefore visible to every
                                    // later XPath query.
                                    XPathDocument mdlDoc = new XPathDocument(new XIncludingReader(new XmlTextReader(mdlInfoFile)));
                                    mdlNode = mdlDoc.CreateNavigator();
                                }
                                catch
                                {
                                    // A file that is missing or unreadable is still registered,
                                    // with a null MdlNode. Every lookup checks for null and skips
                                    // such platforms instead of failing.
                                    mdlNode = null;
                                }

                                ModelInformation mdlInfo = new ModelInformation();
                                mdlInfo.MdlNode = mdlNode;
                                // Removes only "xml" and keeps the dot, so "…\DeviceInfo\ABC.xml"
                                // becomes "…\DeviceInfo\ABC.". This matches the base built for
                                // HMIDeviceInfo at line 226.
                                mdlInfo.FileNameBase = mdlInfoFile.Substring(0, mdlInfoFile.Length - 3);
                                this._modelInfoList.Add(mdlInfoName, mdlInfo);
                            }

                            string targetName = mdlInfoName;
                            // An Override child changes only the key under which the series lists
                            // this platform. The value still points at the model info file.
                            XPathNavigator targetNode = model.SelectSingleNode(@"Override");
                            if (targetNode != null)
                            {
                                targetName = targetNode.GetAttribute(Name, string.Empty);
                            }

                            rtInfo.AddEntry(targetName, mdlInfoName);
                        }
                    }

                    // Runs after both loops above, because GetTargetModels and GetTargetDeviceInfo
                    // need _runtimeInfoList and _modelInfoList to be complete.
                    foreach (var targetSeries in from series in _runtimeInfoList select series.Key)
                    {
                        foreach (var targetInfo in GetTargetModels(targetSeries).Select(x => GetTargetDeviceInfo(targetSeries, x.Name)))
                        {
                            // One entry is made per model and keyed by series, model and baseboard
                            // id. A repeated identifier makes Add throw and aborts initialization.
                            this._targets.Add(new TargetIdentifier(targetInfo.SeriesName, targetInfo.Model, targetInfo.BaseboardId), targetInfo);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The message is traced and the exception is rethrown, so the Initialization
                    // task faults and AsyncLoader surfaces it.
                    Trace.WriteLine(@"DeviceInfo.InitializeModelInfo: Exception in contructor. Exception: " + e.Message);
                    throw;
                }
            }

            private void InitializePlcInfo(string infoFolder)
            {
                this.plcInfoAccessor.InitializePlcInfo(infoFolder);
            }

            /// <summary>
            /// This method sets the memory properties.
            /// </summary>
            /// <param name="doc">The XDocument.</param>
            /// <param name="targetDeviceInfo">The TargetDeviceInfo object</param>
            private void SetMemoryProperties(XDocument doc, ref TargetDeviceInfo targetDeviceInfo)
            {
                foreach (var module in doc.XPathSelectElements("Model/Modules/Module[@Name='Memory']"))
                {
                    int sDCard = 0;
                    var feature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "SDCard"));
                    if (feature != null)
                    {
                        var sDCardLimit = feature.Attribute(Limit);
                        if (sDCardLimit != null && int.TryParse(sDCardLimit.Value, out sDCard))
                        {
                            // Each setter assigns only on a successful parse, so earlier or
                            // default values survive missing features.
                            targetDeviceInfo.SDCard = sDCard;
                        }
                    }

                    int usbPortCount = 0;
                    var feature1 = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "USBStorage"));
                    if (feature1 != null)
                    {
                        var usbStorageLimit = feature1.Attribute(Limit);
                        if (usbStorageLimit != null && int.TryParse(usbStorageLimit.Value, out usbPortCount))
                        {
                            targetDeviceInfo.UsbPortCount = usbPortCount;
                        }
                    }

                    int sram = 0;
                    var feature2 = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "SRAM"));
                    if (feature2 != null)
                    {
                        var sRamLimit = feature2.Attribute(Limit);
                        // A trailing "KB" unit is removed before parsing, so "512KB" becomes 512.
                        // A value with any other suffix fails to parse and SRAM stays unset.
                        string newStr = sRamLimit?.Value.Replace("KB", string.Empty);
                        if (sRamLimit != null && int.TryParse(newStr, out sram))
                        {
                            targetDeviceInfo.SRAM = sram;
                        }
                    }
                }
            }

            /// <summary>
            /// This method sets the target device info properties.
            /// </summary>
            /// <param name="xmlNode">The device info xml as string.</param>
            /// <param name="targetDeviceInfo">The object containing the target device info.</param>
            private void SetTargetDeviceInfoProperties(string xmlNode, ref TargetDeviceInfo targetDeviceInfo)
            {
                // Blank XML leaves the object with only the properties set by the caller.
                if (string.IsNullOrWhiteSpace(xmlNode))
                {
                    return;
                }

                XDocument doc = XDocument.Parse(xmlNode);

                targetDeviceInfo.TargetOS = this.GetTargetOS(doc);
                targetDeviceInfo.TargetType = this.GetTargetType(doc);

                var displayModules = doc.XPathSelectElements("Model/Modules/Module[@Name='Display']");

                targetDeviceInfo.Resolutions = new List<ITargetResolution>();

                foreach (var module in displayModules)
                {
                    // -1 marks a dimension that is missing or unparsable. It is passed to
                    // TargetResolution unchanged.
                    int displayHeight = -1;
                    int displayWidth = -1;

                    var displayFeature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "Height"));
                    if (displayFeature != null)
                    {
                        var displayHeightLimit = displayFeature.Attribute(Limit);
                        if (displayHeightLimit != null && int.TryParse(displayHeightLimit.Value, out displayHeight))
                        {
                            // With several Display modules, Height and Width keep the last parsed
                            // values, while Resolutions collects one entry per module.
                            targetDeviceInfo.Height = displayHeight;
                        }
                    }

                    displayFeature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "Width"));

                    if (displayFeature != null)
                    {
                        var displayWidthLimit = displayFeature.Attribute(Limit);
                        if (displayWidthLimit != null && int.TryParse(displayWidthLimit.Value, out displayWidth))
                        {
                            targetDeviceInfo.Width = displayWidth;
                        }
                    }

                    displayFeature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "HorizontalImage"));
                    if (displayFeature != null)
                    {
                        var horizontalImage = displayFeature.Attribute(Limit);
                        if (horizontalImage != null && horizontalImage.Value != null)
                        {
                            targetDeviceInfo.HorizontalImage = horizontalImage.Value;
                        }
                    }

                    displayFeature = module.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, XPath_Format_Feature, "VerticalImage"));
                    if (displayFeature != null)
                    {
                        var verticalImage = displayFeature.Attribute(Limit);
                        if (verticalImage != null && verticalImage.Value != null)
                        {
                            targetDeviceInfo.VerticalImage = verticalImage.Value;
                        }
                    }

                    var resolution = new TargetResolution(displayWidth, displayHeight, false);
                    targetDeviceInfo.Resolutions.Add(resolution);
                }

                // For these two model names only, the per-module resolutions are replaced by the
                // list in the resolutions file.
                if (targetDeviceInfo.Model.Equals(@"GENERAL_PC_ZALLANEX") ||
                    targetDeviceInfo.Model.Equals(@"GENERAL_PC_PELTETRO"))
                {
                    LoadResolutionsFromXml(targetDeviceInfo);
                }

                // The list is created once and shared, so ports from several IO modules
                // accumulate.
                List<string> portlist = new List<string>();
                foreach (var module in doc.XPathSelectElements(@"Model/Modules/Module[@Name='IO']"))
                {
                    foreach (var feature in module.XPathSelectElements(Feature))
                    {
                        // A port is listed only when its Limit, trimmed, is exactly "1". Other
                        // values, or a missing Limit, leave it out.
                        if (string.Equals(feature.Attribute(Limit)?.Value.Trim(), EnableString))
                        {
                            portlist.Add(feature.Attribute(Name)?.Value);
                        }
                    }

                    // SupportedPorts is assigned only when an IO module exists. The SIO, flow and
                    // speed setters below call Contains on it.
                    targetDeviceInfo.SupportedPorts = portlist;

                }

                // Set Memory properties
                this.SetMemoryProperties(doc, ref targetDeviceInfo);

                // Target limits
                targetDeviceInfo.Limits = this.GetSystemLimits(doc);

                // process SIO types
                this.SetTargetSioTypes(doc, ref targetDeviceInfo);

                // Process Flow types
                this.SetTargetFlowTypes(doc, ref targetDeviceInfo);

                // process Speed types
                this.SetTargetSpeedTypes(doc, ref targetDeviceInfo);
            }

            /// <summary>
            /// This method loads the resolutions from the XML file.
            /// </summary>
            /// <param name="targetDeviceInfo">The Target device Info</param>
            private void LoadResolutionsFromXml(TargetDeviceInfo targetDeviceInfo)
            {
                string path = Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "DeviceInfo");

                // Loads the entire XML File containing all Resolutions
                path += "//IPC-PCAT-Resolutions.xml";

                // If File does't exist, do nothing
                if (!File.Exists(path))
                {
                    return;
                }

                XElement file = XDocument.Load(path).Element("Resolutions");

                if (file == null)
                {
                    // The resolutions file doesn't have a resolutions root node
                    return;
                }

                // Clear all Resolutions that were loaded from the display modules of the model.
                // The resolutions will come from IPC-PCAT-Resolutions.xml
                targetDeviceInfo.Resolutions.Clear();

                // Parse all the Resolutions contained within the file
                // If the Resolution is a default one, set it as the target's resolution
                file.Elements().ForEach(r =>
                {
                    bool isDefault;
                    var resolution = ToResolution(r, out isDefault);
                    if (resolution != null)
                    {
                        targetDeviceInfo.Resolutions.Add(resolution);
                        if (isDefault)
                        {
                            // If several entries are marked default, the last one wins. If none
                            // is, Resolution keeps its previous value.
                            targetDeviceInfo.Resolution = resolution;
                        }
                    }
                });
            }

            /// <summary>
            /// Converts a <see cref="XElement"/> containing a resolution to an actual resolution object
            /// </summary>
            /// <param name="element"> XElement containing the Resolution </param>
            /// <param name="isDefault"> boolean specifying if it's a default Resolution </param>
            /// <returns> The TargetResolution object for it's corresponding element definition. </returns>
            private TargetResolution ToResolution(XElement element, out bool isDefault)
            {
                isDefault = false;

                // Read all the attributes from the element
                int width = GetIntValue(element, "Width");
                // A zero, negative, missing or unparsable width or height drops the entry.
                // GetIntValue returns 0 for the missing cases.
                if (width <= 0)
                {
                    return null;
                }

                int height = GetIntValue(element, "Height");
                if (height <= 0)
                {
                    return null;
                }

                string name = element.Attribute(Name)?.Value;
                bool isPortraitSupported = GetBoolValue(element, "IsPortraitSupported");
                isDefault = GetBoolValue(element, "IsDefault");

                // Name may be null when the attribute is missing.
                return new TargetResolution(width, height, name, false) { IsPortraitSupported = isPortraitSupported };
            }

            private static int GetIntValue(XElement element, string attribute)
            {
                int value;
                // int.TryParse accepts null and returns false, so a missing attribute maps to 0.
                if (!int.TryParse(element.Attribute(attribute)?.Value, out value))
                {
                    return 0;
                }

                return value;
            }

            private static bool GetBoolValue(XElement element, string attribute)
            {
                bool value;
                // A missing or non-boolean attribute maps to false. bool.TryParse accepts "True"
                // and "false" in any casing.
                if (!bool.TryParse(element.Attribute(attribute)?.Value, out value))
                {
                    return false;
                }

                return value;
            }

            /// <summary>
            /// This method sets the flow types to the target device info object.
            /// </summary>
            /// <param name="doc">The XDocument.</param>
            /// <param name="targetDeviceInfo">The object containing the target device info.</param>
            private void SetTargetFlowTypes(XDocument doc, ref TargetDeviceInfo targetDeviceInfo)
            {
                if (targetDeviceInfo.FlowTypes == null)
                {
                    targetDeviceInfo.FlowTypes = new Dictionary<string, object>();
                }

                if (targetDeviceInfo.SupportedPorts.Contains(StringConstants.Com1))
                {
                    var comport1 = doc.XPathSelectElements("Model/Modules/Module[@Name='COMPort1']");
                    IDictionary<string, IList<string>> comPort1FlowTypes = this.GetFlowTypes(comport1);
                    // Adds a port only when at least one flow feature was found, so ports without
                    // flow data are absent from FlowTypes.
                    if (comPort1FlowTypes != null && comPort1FlowTypes.Count > 0)
                    {
                        targetDeviceInfo.FlowTypes.Add(StringConstants.Com1, comPort1FlowTypes);
                    }
                }

                if (targetDeviceInfo.SupportedPorts.Contains(StringConstants.Com2))
                {
                    var comport2 = doc.XPathSelectElements("Model/Modules/Module[@Name='COMPort2']");
                    IDictionary<string, IList<string>> comPort2FlowTypes = this.GetFlowTypes(comport2);
                    if (comPort2FlowTypes != null && comPort2FlowTypes.Count > 0)
                    {
                        targetDeviceInfo.FlowTypes.Add(StringConstants.Com2, comPort2FlowTypes);
                    }
                }

                if (targetDeviceInfo.SupportedPorts.Contains(StringConstants.AdditionalPort1))
                {
                    var additionalPort1 = doc.XPathSelectElements("Model/Modules/Module[@Name='ADDITIONALPORT1']");
                    IDictionary<string, IList<string>> additionalport1FlowTypes = this.GetFlowTypes(additionalPort1);
                    if (additionalport1FlowTypes != null && additionalport1FlowTypes.Count > 0)
                    {
                        targetDeviceInfo.FlowTypes.Add(StringConstants.AdditionalPort1, additionalport1FlowTypes);
                    }
                }
            }

            /// <summary>
            /// This method sets the SIO types to the target device info object.
            /// </summary>
            /// <param name="doc">The XDocument.</param>
            /// <param name="targetDeviceInfo">The object containing the target device info.</param>
            private void SetTargetSioTypes(XDocument doc, ref TargetDeviceInfo targetDeviceInfo)
            {
                // Each port gets SioTypes only if it is listed as supported. The list may be empty
                // when no flow feature is available.
                if (targetDeviceInfo.SupportedPorts.Contains(StringConstants.Com1))
                {
                    this.TargetSioTypeForCom1(doc, targetDeviceInfo);
                }

                if (targetDeviceInfo.SupportedPorts.Contains(StringConstants.Com2))
                {
                    this.TargetSioTypesForCom2(doc, targetDeviceInfo);
                }

                if (targetDeviceInfo.SupportedPorts.Contains(StringConstants.AdditionalPort1))
                {
                    this.TargetSioTypeForCom3(doc, targetDeviceInfo);
                }
            }

            /// <summary>
            /// This method sets the speed types to the target device info object.
            /// </summary>
            /// <param name="doc">The XDocument.</param>
            /// <param name="targetDeviceInfo">The object containing the target device info.</param>
            private void SetTargetSpeedTypes(XDocument doc, ref TargetDeviceInfo targetDeviceInfo)
            {
                if (targetDeviceInfo.SupportedPorts.Contains(StringConstants.Com1))
                {
                    if (targetDeviceInfo.SpeedTypes == null)
                    {
                        targetDeviceInfo.SpeedTypes = new Dictionary<string, IList<string>>();
                    }

                    var comport1 = doc.XPathSelectElement("Model/Modules/Module[@Name='COMPort1']/Feature[@Name='Speed']");
                    IList<string> comPort1Speed = this.GetSpeedFeature(comport1, "Speed");
                    // The entry is added even when the list is null, so a supported port always
                    // has a SpeedTypes key.
                    targetDeviceInfo.SpeedTypes.Add(StringConstants.Com1, comPort1Speed);
                }

                if (targetDeviceInfo.SupportedPorts.Contains(StringConstants.Com2))
                {
                    if (targetDeviceInfo.SpeedTypes == null)
                    {
                        targetDeviceInfo.SpeedTypes = new Dictionary<string, IList<string>>();
                    }

                    var comport2 = doc.XPathSelectElement("Model/Modules/Module[@Name='COMPort2']/Feature[@Name='Speed']");
                    IList<string> comPort2Speed = this.GetSpeedFeature(comport2, "Speed");
                    targetDeviceInfo.SpeedTypes.Add(StringConstants.Com2, comPort2Speed);
                }

                if (targetDeviceInfo.SupportedPorts.Contains(StringConstants.AdditionalPort1))
                {
                    if (targetDeviceInfo.SpeedTypes == null)
                    {
                        targetDeviceInfo.SpeedTypes = new Dictionary<string, IList<string>>();
                    }

                    var additionalPort1 = doc.XPathSelectElement("Model/Modules/Module[@Name='ADDITIONALPORT1']/Feature[@Name='Speed']");
                    IList<string> additionalPort1Speed = this.GetSpeedFeature(additionalPort1, "Speed");
                    targetDeviceInfo.SpeedTypes.Add(StringConstants.AdditionalPort1, additionalPort1Speed);
                }
            }

            /// <summary>
            /// This method sets the SIO types for COM1.
            /// </summary>
            /// <param name="doc">The xmldocument</param>
            /// <param name="targetDeviceInfo">The object containing the target device info.</param>
            private void TargetSioTypeForCom1(XDocument doc, TargetDeviceInfo targetDeviceInfo)
            {
                if (targetDeviceInfo.SioTypes == null)
                {
                    targetDeviceInfo.SioTypes = new Dictionary<string, List<string>>();
                }

                var comport1flow = doc.XPathSelectElement("Model/Modules/Module[@Name='COMPort1']/Feature[@Name='Flow']");
                var comport1flow1 = doc.XPathSelectElement("Model/Modules/Module[@Name='COMPort1']/Feature[@Name='Flow1']");
                var comport1flow2 = doc.XPathSelectElement("Model/Modules/Module[@Name='COMPort1']/Feature[@Name='Flow2']");

                // The order of entries follows Flow, Flow1, Flow2, the same order GetFlowTypes
                // maps to RS232C, RS422-485-2 and RS422-485-4.
                string flow1 = this.GetSioFeature(comport1flow);
                string flow2 = this.GetSioFeature(comport1flow1);
                string flow3 = this.GetSioFeature(comport1flow2);

                List<string> comport1 = new List<string>();
                if (!string.IsNullOrWhiteSpace(flow1))
                {
                    comport1.Add(flow1);
                }

                if (!string.IsNullOrWhiteSpace(flow2))
                {
                    comport1.Add(flow2);
                }

                if (!string.IsNullOrWhiteSpace(flow3))
                {
                    comport1.Add(flow3);
                }

                // Add throws if this port was already recorded. The method is expected to run once
                // per TargetDeviceInfo.
                targetDeviceInfo.SioTypes.Add(StringConstants.Com1, comport1);
            }

            /// <summary>
            /// This method sets the SIO types for COM3.
            /// </summary>
            /// <param name="doc">the XML Document</param>
            /// <param name="targetDeviceInfo">The object containing the target device info.</param>
            private void TargetSioTypeForCom3(XDocument doc, TargetDeviceInfo targetDeviceInfo)
            {
                if (targetDeviceInfo.SioTypes == null)
                {
                    targetDeviceInfo.SioTypes = new Dictionary<string, List<string>>();
                }

                var additionalPort1flow = doc.XPathSelectElement("Model/Modules/Module[@Name='ADDITIONALPORT1']/Feature[@Name='Flow']");
                var additionalPort1flow1 = doc.XPathSelectElement("Model/Modules/Module[@Name='ADDITIONALPORT1']/Feature[@Name='Flow1']");
                var additionalPort1flow2 = doc.XPathSelectElement("Model/Modules/Module[@Name='ADDITIONALPORT1']/Feature[@Name='Flow2']");

                List<string> additionalPort1 = new List<string>();
                string flow1 = this.GetSioFeature(additionalPort1flow);
                string flow2 = this.GetSioFeature(additionalPort1flow1);
                string flow3 = this.GetSioFeature(additionalPort1flow2);
                if (!string.IsNullOrWhiteSpace(flow1))
                {
                    additionalPort1.Add(flow1);
                }

                if (!string.IsNullOrWhiteSpace(flow2))
                {
                    additionalPort1.Add(flow2);
                }

                if (!string.IsNullOrWhiteSpace(flow3))
                {
                    additionalPort1.Add(flow3);
                }

                targetDeviceInfo.SioTypes.Add(StringConstants.AdditionalPort1, additionalPort1);
            }

            /// <summary>
            /// This method sets the SIO types for COM2.
            /// </summary>
            /// <param name="doc">the XML Document</param>
            /// <param name="targetDeviceInfo">The object containing the target device info.</param>
            private void TargetSioTypesForCom2(XDocument doc, TargetDeviceInfo targetDeviceInfo)
            {
                if (targetDeviceInfo.SioTypes == null)
                {
                    targetDeviceInfo.SioTypes = new Dictionary<string, List<string>>();
                }

                var comport2flow = doc.XPathSelectElement("Model/Modules/Module[@Name='COMPort2']/Feature[@Name='Flow']");
                var comport2flow1 = doc.XPathSelectElement("Model/Modules/Module[@Name='COMPort2']/Feature[@Name='Flow1']");
                var comport2flow2 = doc.XPathSelectElement("Model/Modules/Module[@Name='COMPort2']/Feature[@Name='Flow2']");

                List<string> comport2 = new List<string>();
                string flow1 = this.GetSioFeature(comport2flow);
                string flow2 = this.GetSioFeature(comport2flow1);
                string flow3 = this.GetSioFeature(comport2flow2);
                if (!string.IsNullOrWhiteSpace(flow1))
                {
                    comport2.Add(flow1);
                }

                if (!string.IsNullOrWhiteSpace(flow2))
                {
                    comport2.Add(flow2);
                }

                if (!string.IsNullOrWhiteSpace(flow3))
                {
                    comport2.Add(flow3);
                }

                targetDeviceInfo.SioTypes.Add(StringConstants.Com2, comport2);
            }

            /// <summary>
            /// Returns the Target Model type of the Target model corresponding to sereis name and model name.
            /// </summary>
            /// <param name="seriesName">target series name</param>
            /// <param name="modelName">target model name</param>
            /// <returns>Target Model type else empty string.</returns>
            public string GetModelTargetType(string seriesName, string modelName)
            {
                // An unknown series gives string.Empty.
                if (this._runtimeInfoList.ContainsKey(seriesName))
                {
                    string xpath = string.Format(CultureInfo.InvariantCulture, XPATH_Format_Models, modelName);
                    foreach (var kvp in this._runtimeInfoList[seriesName].ModelInfoList)
                    {
                        string platformName = kvp.Value;
                        if (this._modelInfoList[platformName].MdlNode != null)
                        {
                            var modelNode = this._modelInfoList[platformName].MdlNode.SelectSingleNode(xpath);
                            // Returns at the first platform with a loaded file that defines the
                            // model. Platforms that lack it are skipped.
                            if (modelNode != null)
                            {
                                return modelNode.GetAttribute("TargetType", string.Empty);
                            }
                        }
                    }
                }

                return string.Empty;
            }

            /// <summary>
            /// Get Plc information for a specific model name
            /// </summary>
            /// <param name="plcSeries">Name (case sensitive) of the Plc device</param>
            /// <param name="plcManufacturer">Plc Manufacturer name</param>
            /// <param name="plcModel">Plc model</param>
            /// <returns>PlcModelInformation object for a PLC</returns>
            public IPlcDeviceInfo GetPlcDeviceInfo(string plcSeries, string plcManufacturer, string plcModel)
            {
                IDictionary<string, object> info = this.plcInfoAccessor.GetPlcDeviceInfo(plcSeries, plcModel, this._resourceManager.GetCurrentLanguage());
                // An empty result means no match. Manufacturer is not looked up; it is copied from
                // the argument.
                if (!info.Any())
                {
                    return null;
                }

                PlcDeviceInfo plcInfo = new PlcDeviceInfo();

                plcInfo.DriverInternalName = info["DriverInternalName"] as string;
                plcInfo.EquipmentInternalName = info["EquipmentInternalName"] as string;
                plcInfo.SupportedPorts = (PortType)info["SupportedPorts"];
                plcInfo.SeriesName = info["SeriesName"] as string;
                plcInfo.ModelName = info["ModelName"] as string;
                plcInfo.CpuName = info["CpuName"] as string;
                plcInfo.LinkInterfaces = info["LinkInterfaces"] as string;
                plcInfo.Manufacturer = plcManufacturer;

                // This scans every Driver.xml under IOManager\Drivers on each call.
                IDictionary<string, string> plcDriverData = this.GetPlcVersionandEquipment(plcInfo.DriverInternalName);
                if (plcDriverData != null && plcDriverData.Any())
                {
                    // Both keys are always written together at line 1601, so indexing is safe once
                    // the dictionary is non-null. The values themselves may be null.
                    plcInfo.NoEquipments = plcDriverData["MaxAllowedEquipment"];
                    plcInfo.Version = plcDriverData["Version"];
                }

                return plcInfo;
            }

            /// <summary>
            /// This method gets the list of supported plc models.
            /// </summary>
            /// <param name="plcSeriesName">The series name.</param>
            /// <param name="searchParams">The search Parami.e. Filter</param>
            /// <returns>Returns the plc models as IEnumerable</returns>
            public IEnumerable<IDisplayInfo> GetPlcModels(string plcSeriesName, ISearchParams searchParams = null)
            {
                List<IDisplayInfo> models = new List<IDisplayInfo>();
                // Created before the early returns. Without a search key, every model is returned.
                SearchItems searchItems = new SearchItems(searchParams);

                if (string.IsNullOrEmpty(plcSeriesName))
                {
                    return models;
                }

                List<Tuple<string, string>> plcModels = this.plcInfoAccessor.GetPlcModels(plcSeriesName, this._resourceManager.GetCurrentLanguage()).ToList();
                if (!plcModels.Any())
                {
                    return models;
                }

                if (searchParams != null && searchItems.HasSearchKey)
                {
                    foreach (Tuple<string, string> model in plcModels)
                    {
                        // Filtering applies to the display text in Item2, not the internal name in
                        // Item1.
                        if (searchItems.DoesStringMatch(model.Item2))
                        {
                            models.Add(new DisplayInfo(model.Item1, model.Item2));
                        }
                    }

                    return models;
                }

                models.AddRange(plcModels.Select(x => new DisplayInfo(x.Item1, x.Item2)));
                return models;
            }

            /// <summary>
            /// This method gets the list of supported plc series.
            /// </summary>
            /// <param name="searchParams">The search Param i.e. Filter</param>
            /// <returns>Returns the plc series as IEnumerable</returns>
            public IEnumerable<IDisplayInfo> GetPlcSeries(ISearchParams searchParams = null)
            {
                List<IDisplayInfo> series = new List<IDisplayInfo>();
                SearchItems searchItems = new SearchItems(searchParams);

                List<Tuple<string, string>> plcSeries = this.plcInfoAccessor.GetPlcSeries(this._resourceManager.GetCurrentLanguage()).ToList();
                if (!plcSeries.Any())
                {
                    return series;
                }

                if (searchParams != null && searchItems.HasSearchKey)
                {
                    foreach (Tuple<string, string> model in plcSeries)
                    {
                        // A series whose own name does not match is still kept if any of its
                        // models match. This costs one model query per series.
                        if (!searchItems.DoesStringMatch(model.Item2))
                        {
                            if (this.GetPlcModels(model.Item1, searchParams).Any())
                            {
                                series.Add(new DisplayInfo(model.Item1, model.Item2));
                            }
                        }
                        else
                        {
                            series.Add(new DisplayInfo(model.Item1, model.Item2));
                        }
                    }

                    return series;
                }

                series.AddRange(plcSeries.Select(x => new DisplayInfo(x.Item1, x.Item2)));
                return series;
            }

            /// <summary>
            /// Opens the Driver description xml for the Plc and based on whether the call is from
            /// Address structure or from Address Group structure returns the Resource keys and display names for 
            /// each member of the structure.
            /// </summary>
            /// <param name="variableType">varibale data type</param>
            /// <param name="xmlContent">The xml content string which will have data type</param>
            /// <param name="model">machine model</param>
            /// <returns>A Dictionary containing resource keys and associated display names</returns>
            public Dictionary<string, string> GetPropertyResourceKeys(string model, string xmlContent = null, string variableType = null)
            {
                Dictionary<string, string> result = new Dictionary<string, string>();

                // With both arguments, the strings come from the supplied XML and the driver file
                // for the model is not read.
                if (!string.IsNullOrEmpty(xmlContent) && !string.IsNullOrEmpty(variableType))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.LoadXml(xmlContent);
                    XmlNodeList configurationNodeList = xmldoc.GetElementsByTagName(@"Configuration");
                    return this.GetAddressStringsForSpecificVariableType(configurationNodeList, variableType);
                }

                // The path resolves to IOManager\Drivers\<model>\Driver.xml. If the file is
                // absent, the result is null, not an empty dictionary.
                string plcDriverFilePath = Path.Combine(Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "IOManager"), "Drivers//" + model + "//" + "Driver.xml");
                if (File.Exists(plcDriverFilePath))
                {
                    FileInfo fileInfo = new FileInfo(plcDriverFilePath);

                    XmlDocument doc = new XmlDocument();
                    doc.Load(fileInfo.FullName);
                    XmlNodeList groupNodeList = doc.GetElementsByTagName(TagNameGroup);
                    // Groups are keyed by their Identity/String text and fields by their Name
                    // attribute.
                    Dictionary<string, string> driverGroupStrings = this.GetResourceKeyValuePair(groupNodeList, false);

                    XmlNodeList fieldNodeList = doc.GetElementsByTagName(TagNameField);
                    Dictionary<string, string> driverFieldStrings = this.GetResourceKeyValuePair(fieldNodeList);

                    // Group and field keys can collide. GroupBy keeps the first value, so the
                    // group entry wins over a field with the same key.
                    return driverGroupStrings.Concat(driverFieldStrings).GroupBy(d => d.Key).ToDictionary(d => d.Key, d => d.First().Value);
                }

                return null;
            }

            /// <summary>
            /// This method retrieves the key and value pairs for the given variable type. 
            /// </summary>
            /// <param name="nodeList">The node list.</param>
            /// <param name="varType">The variable type.</param>
            /// <returns>Returns the key value pair.</returns>
            private Dictionary<string, string> GetAddressStringsForSpecificVariableType(XmlNodeList nodeList, string varType)
            {
                Dictionary<string, string> result = new Dictionary<string, string>();

                if (nodeList != null)
                {
                    foreach (XmlNode node in nodeList.Cast<XmlNode>())
                    {
                        if (node.Attributes != null)
                        {
                            // Type may hold one type or several separated by pipes. "INT|WORD"
                            // matches a request for either. The comparison is ordinal and
                            // case-sensitive.
                            string variableType = node.Attributes[Type].Value;
                            if (!variableType.Equals(varType))
                            {
                                var varTypes = variableType.Split('|');
                                if (varTypes == null || !varTypes.Any(vt => vt.Equals(varType)))
                                {
                                    continue;
                                }
                            }

                            // The node is reloaded alone so that GetElementsByTagName sees only
                            // this Configuration's fields.
                            XmlDocument tempDoc = new XmlDocument();
                            tempDoc.LoadXml(node.OuterXml);
                            XmlNodeList tempList = tempDoc.GetElementsByTagName(TagNameField);
                            // Only the first matching Configuration is used. No match gives the
                            // empty dictionary.
                            return this.GetResourceKeyValuePair(tempList);
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// This method returns the plc driver information.
            /// </summary>
            /// <param name="plcInternalName">Plc internal name.</param>
            /// <returns>plc driver and equipment info.</returns>
            private IDictionary<string, string> GetPlcVersionandEquipment(string plcInternalName)
            {
                string drivers = Path.Combine(Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "IOManager"), Drivers);

                IDictionary<string, string> plcDriverData = new Dictionary<string, string>();
                Dictionary<string, string> strings = new Dictionary<string, string>();
                foreach (var filePath in Directory.GetFiles(drivers, DriverXml, SearchOption.AllDirectories))
                {
                    FileInfo fileInfo = new FileInfo(filePath);
                    XmlDocument doc = new XmlDocument();
                    doc.Load(fileInfo.FullName);
                    XmlNode driverName = doc.SelectSingleNode(@"/Driver/PropertyInfo/Property[@Name='InternalName']");

                    // The first driver file whose InternalName property matches exactly,
                    // case-sensitive, is used and the scan stops. The value is read from the
                    // property's first child.
                    if (driverName != null && driverName.FirstChild.InnerText.Equals(plcInternalName))
                    {
                        XmlNode version = doc.SelectSingleNode(@"/Driver/Information/Property[@ID='Version']");
                        XmlNode maxequipment = doc.SelectSingleNode(@"/Driver/Information/Property[@ID='MaxAllowedEquipment']");
                        plcDriverData["Version"] = version != null ? version.InnerText : null;
                        plcDriverData["MaxAllowedEquipment"] = maxequipment != null ? maxequipment.InnerText : null;
                        return plcDriverData;
                    }
                }

                // Null means no driver file matched.
                return null;
            }

            /// <summary>
            /// Returns a Dictionary of resource keys and associated display names
            /// </summary>
            /// <param name="nodeList">a collection of nodes from where to get a specific value like a resource key or display name</param>
            /// <param name="isFieldTag">flag to check if the tag is field</param>
            /// <param name="isDeviceAddress">flag to isDevice </param>
            /// <returns>a Dictionary containing resource keys and associated display names</returns>
            private Dictionary<string, string> GetResourceKeyValuePair(XmlNodeList nodeList, bool isFieldTag = true, bool isDeviceAddress = false)
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                if (nodeList != null)
                {
                    foreach (XmlNode node in nodeList.Cast<XmlNode>())
                    {
                        string name;
                        if (isFieldTag)
                        {
                            name = node.Attributes?[Name].Value;
                        }
                        else
                        {
                            name = node?.SelectSingleNode(XPATH_STRINGNODE)?.InnerText;
                        }

                        // Nodes without an Identity/String child are skipped.
                        XmlAttributeCollection attributes = node?.SelectSingleNode(XPATH_STRINGNODE)?.Attributes;
                        if (attributes != null)
                        {
                            // The StringID attribute is preferred as the resource key. Without it,
                            // the string's text is used instead.
                            string tempResourceKey = attributes?[StringId]?.Value;
                            if (tempResourceKey == null)
                            {
                                tempResourceKey = node.SelectSingleNode(XPATH_STRINGNODE)?.InnerText;
                            }

                            string resourceKey = tempResourceKey;
                            // The first node wins for a repeated name. Later duplicates are
                            // ignored, not overwritten.
                            if (!result.ContainsKey(name))
                            {
                                // If no key could be found, the name itself becomes the value.
                                result.Add(name, resourceKey ?? name);
                            }
                        }
                    }
                }

                return result;
            }
        }
    }
}
