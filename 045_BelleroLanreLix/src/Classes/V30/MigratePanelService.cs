/*
 * Migrates the panels of a source project into the target project's screen design. Migrate removes
 * the screen element with id 1, then walks the navigation tree depth-first. Each folder becomes a
 * screen folder with a master screen whose switches come from its panel, each leaf becomes a
 * screen or root-level content, and panels that no navigation item refers to follow as extra
 * screens. Every created screen is recorded in _panelIdMappings, which later steps read to migrate
 * trigger actions and to relabel navigation switches. Keypad settings, trigger actions, the
 * InitialScreenID preference and the switch labels follow, in that order.
 */
#region Using Namespaces

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.ScriptServices.Services;
using Bellero.LanreLix.Classes.V24;
using static Bellero.LanreLix.Classes.V24.NavigationServiceReader;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Classes.V30.Model;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Switch = Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Switch;
using Bellero.Utilities;

#endregion

namespace Bellero.LanreLix.Classes.V30
{
    internal partial class MigratePanelService : IMigrateServicePanel
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MigratePanelService"/> class.
        /// </summary>
        /// <param name="domainLayer">The domain layer.</param>
        /// <param name="serviceLocator">The service locator.</param>
        public MigratePanelService(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            _domainLayer = domainLayer;
            _serviceLocator = serviceLocator;
            // The readers are resolved once here and kept in fields. CreateChildScreen,
            // CreateMasterScreen and MigratePanels read panels and navigation items only through
            // these fields.
            _navigationService = _serviceLocator.Resolve<INavigationServiceReader>();
            _panelServiceReader = _serviceLocator.Resolve<IPanelServiceReader>();
            _targetServiceReader = _serviceLocator.Resolve<ITargetServiceReader>();
            NavigationItem navigationItem =
                _navigationService.NavigationItems.Find(x => x.Id == _targetServiceReader.InitialScreenNavigationId);
            // Find returns null when no navigation item carries the target's initial-screen
            // navigation id; the id then stays 0, which no panel carries. Its panel id is later
            // compared with each panel's id to pick the initial screen.
            _sourceInitialScreenId = navigationItem?.PanelId ?? 0;
            // The script definition is set in the constructor, so it is in place before Migrate or
            // CreateChildScreen can run.
            ScriptAccessService.SetDefinition("DesignTimeScripts/Definition");
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Keyed collection of master panel switch names and version 30 names of slide/icon navigator switches.
        /// </summary>
        public Dictionary<string, string> MasterPanelObjects => _masterPanelObjects;


        /// <summary>
        /// The next switch name.
        /// </summary>
        public string NextSwitchName
        {
            // Set by UpdateSliderSwitches to the Name of the second Switch on a slider panel's top
            // canvas, or to null when that Switch has no Name node.
            get => _nextSwitchName;
            set => _nextSwitchName = value;
        }

        /// <summary>
        /// Sequence of panel-id mappings created when migrating panels.
        /// </summary>
        public List<PanelIdMapping> PanelIdMappings => _panelIdMappings;

        /// <summary>
        /// The previous switch name.
        /// </summary>
        public string PreviousSwitchName
        {
            // Set by UpdateSliderSwitches to the Name of the first Switch on a slider panel's top
            // canvas, or to null when that Switch has no Name node.
            get => _previousSwitchName;
            set => _previousSwitchName = value;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// The key is a source switch name and the value is the fixed target switch it was mapped
        /// to: "S_Home", "_ToggleSwitch", "S_Prev" or "S_Next". Every add first checks ContainsKey,
        /// so the first master screen that records a name keeps it.
        /// </summary>
        private readonly Dictionary<string, string> _masterPanelObjects = new Dictionary<string, string>();

        /// <summary>
        /// CreateChildScreen appends one entry for each screen or content it creates.
        /// CreateChildScreen may later rewrite an entry's NewPanelId when a content is moved to
        /// another id.
        /// </summary>
        private readonly List<PanelIdMapping> _panelIdMappings = new List<PanelIdMapping>();

        /// <summary>
        /// Renames source string-keypad key names to the target keypad's property names. For
        /// example, a key named "Esc" sets the property "Escape". Names not in the table are used
        /// unchanged.
        /// </summary>
        private static readonly IDictionary<string, string> SystemStringKeypadMapping =
            new Dictionary<string, string>
                {
                    { "Esc", "Escape" },
                    { "Cap", "Caps" },
                    { "Fep", "IME" },
                    { "ShiftR", "MoveRight" },
                    { "ShiftL", "MoveLeft" }
                };

        private readonly IDomainLayer _domainLayer;
        private readonly INavigationServiceReader _navigationService;
        private readonly IPanelServiceReader _panelServiceReader;
        private readonly IServiceLocator _serviceLocator;
        private readonly int _sourceInitialScreenId;
        private readonly ITargetServiceReader _targetServiceReader;
        /// <summary>
        /// Zero means no initial screen has been chosen yet. CreateChildScreen and MigratePanels
        /// both set it only while it is still 0, so the first match in walk order wins. Migrate
        /// writes it into the InitialScreenID preference.
        /// </summary>
        private int _initialScreenId;
        private string _nextSwitchName;
        private string _previousSwitchName;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the panel type.
        /// </summary>
        /// <param name="v24PanelType">Type of the v24 panel.</param>
        /// <returns>
        /// The panel type.
        /// </returns>
        public static string Getv30PanelType(string v24PanelType)
        {
            string panelType;
            // Maps a source panel type to a target container type. Any type not listed, including
            // null, becomes "Canvas". For example, "GridPanel" becomes "Grid", "ScrollViewer"
            // becomes "ScrollCanvas", "Slider" becomes "Slide", and "Icon" stays "Icon".
            switch (v24PanelType)
            {
                case ("HardwareConfiguration"):
                case ("Grid"):
                case ("GridPanel"):
                    panelType = "Grid";
                    break;
                case ("ScrollViewer"):
                    panelType = "ScrollCanvas";
                    break;
                case ("ScrollableGridPanel"):
                    panelType = "ScrollGrid";
                    break;
                case ("ZoomPanel"):
                    panelType = "ZoomCanvas";
                    break;
                case ("Left"):
                case ("Icon"):
                case ("Blank"):
                    panelType = v24PanelType;
                    break;
                case ("Slider"):
                    panelType = "Slide";
                    break;
                default:
                    panelType = "Canvas";
                    break;
            }

            return panelType;
        }

        /// <summary>
        /// Creates the child screen.
        /// </summary>
        /// <param name="navigationItem">The navigation item.</param>
        /// <returns><c>true</c> if the process was successful; otherwise, <c>false</c>.</returns>
        public bool CreateChildScreen(NavigationItem navigationItem)
        {
            // When the panel reader has no entry for this panel id, the item is skipped. It still
            // returns true, so it does not fail the caller's combined result, and no mapping is
            // recorded for it.
            if (!_panelServiceReader.Contains(navigationItem.PanelId))
            {
                return true;
            }

            PanelItem panelItem = _panelServiceReader[navigationItem.PanelId];

            // A null, empty or whitespace path marks an item at the navigation root. Such an item
            // becomes a Content element under "Contents"; any other item becomes a Screen element
            // in a folder under "Screens".
            bool isInitialScreen = string.IsNullOrWhiteSpace(navigationItem.NavigationPath);

            string targetFolderPath = isInitialScreen ? "Contents" : "Screens";

            // GetUniqueId counts Content and Screen ids separately. Each call returns the lowest
            // id of that type that is not yet used.
            int targetScreenId = isInitialScreen
                ? GetUniqueId(ScreenDesignItemType.Content)
                : GetUniqueId(ScreenDesignItemType.Screen);

            // Only the first panel that matches the source initial screen is taken. A root-level
            // content records 1 here; any other item records its new screen id.
            if (panelItem.PanelId == _sourceInitialScreenId && _initialScreenId == 0)
            {
                _initialScreenId = isInitialScreen ? 1 : targetScreenId;
            }

            IScreenModel screen =
                (IScreenModel)
                _domainLayer.ProjectService.FactoryAggregator.GraphicObjectModelFactory.CreateScreenModel(
                    isInitialScreen ? "Content" : "Screen");
            // The description is cleared, and the name is set below from the panel name.
            screen.Description = string.Empty;

            if (isInitialScreen)
            {
                // create from existing panel
                IScreen panelDetails = Utility.DomainLayer.ProjectService.TargetService.ScreenService.GetElement(
                    panelItem.PanelId,
                    ScreenDesignItemType.Content);

                // The content is looked up under the source panel id, because this branch reuses
                // that id as the new content id. A content with the same name there counts as
                // already migrated, so true is returned and no new mapping is added. A content
                // with another name is moved to the lowest free content id. Any mapping whose
                // NewPanelId pointed at it is moved with it, which frees the source id for this
                // panel.
                if (panelDetails != null)
                {
                    if (panelDetails.Name == panelItem.PanelName)
                    {
                        return true;
                    }

                    int oldPanelId = panelDetails.Id;
                    panelDetails.Id = GetUniqueId(ScreenDesignItemType.Content);
                    PanelIdMapping pimp = _panelIdMappings.FirstOrDefault(x => x.NewPanelId == oldPanelId);
                    if (pimp != null)
                    {
                        pimp.NewPanelId = panelDetails.Id;
                    }
                }

                // Root-level contents keep the source panel id instead of the id from GetUniqueId.
                // targetScreenId is overwritten so that the mapping below records the id actually
                // used.
                screen.Id = targetScreenId = panelItem.PanelId;
            }
            else
            {
                // migrate page folder structure
                int[] overlayIds =
                    navigationItem.NavigationPath.Replace(".Frame1", string.Empty).Split('.').Select(int.Parse).
                        ToArray();
                // The path is a dot-separated list of panel ids, with ".Frame1" parts removed
                // first, and each part must parse as an int. For example, "3.Frame1.7", where
                // panel 3 is named "Main" and panel 7 "Setup", gives [3, 7]. The folder is then
                // "Screens\Main", and because there is more than one id, "Screens\Main\Setup".
                targetFolderPath += @"\" + _panelServiceReader[overlayIds[0]].PanelName;

                // subfolder is the last overlay panel name
                if (overlayIds.Length > 1)
                {
                    targetFolderPath += @"\" + _panelServiceReader[overlayIds[overlayIds.Length - 1]].PanelName;
                }

                screen.Id = targetScreenId;
            }

            // The screen name is the panel name. Migrate later uses it as the master-screen label,
            // and UpdateNavigationSwitchText compares it with the NavigationId text.
            screen.Name = panelItem.PanelName;

            // The mapped type serves as both the Type and the Name of the screen's root container.
            var panelType = Getv30PanelType(panelItem.PanelType);

            // The property builders also write onto the screen itself. Both set
            // NavigationSwitch;Label, and the hardware configuration builder also clears IsMovable
            // and IsRemovable. They therefore need the screen created above.
            var parameters = new Dictionary<string, object>
                                 {
                                     { "Type", panelType },
                                     { "Name", panelType },
                                     {
                                         "Properties",
                                         (panelItem.PanelType == "HardwareConfiguration"
                                              ? MigrateHardwareConfigurationPanelProperties(
                                                  panelItem.ServiceXmlNavigator,
                                                  screen)
                                              : MigratePanelProperties(
                                                  panelItem.ServiceXmlNavigator,
                                                  panelItem.PanelType,
                                                  screen))
                                     },
                                 };

            // The root container is created from the parameters and becomes the screen's single
            // top-level object.
            IPropertyObject rootModel =
                _domainLayer.ProjectService.FactoryAggregator.GraphicObjectModelFactory.CreateModelFromData(
                    panelType,
                    parameters,
                    ModelType.Container);

            screen.Add(rootModel);

            // The folder path is backslash separated, as built above, for example
            // "Screens\Main\Setup" or "Contents".
            _domainLayer.ProjectService.TargetService.ScreenService.AddElement(screen, targetFolderPath);
            screen.UpdateMasterScreenProperties("Label", screen.Name);

            // A hardware configuration panel gets one fixed control and none of its source
            // objects. Every other panel has its graphic objects migrated from its XML into the
            // new screen.
            if (panelItem.PanelType == "HardwareConfiguration")
            {
                AddHardwareConfigurationControl(rootModel);
            }
            else
            {
                GraphicObjectMigrate gom = new GraphicObjectMigrate(_domainLayer, _serviceLocator, screen);
                gom.MigrateContentScreenObjects(screen, panelItem.ServiceXmlNavigator);
            }

            // OldNavigationId is the source navigation id. MigratePanelTOA reads a value of 0 as
            // marking a content, and MigratePanels uses this mapping to find the new id of a
            // master's initial panel.
            _panelIdMappings.Add(
                new PanelIdMapping
                    {
                        OldNavigationId = navigationItem.Id,
                        OldPanelId = navigationItem.PanelId,
                        NewPanelId = targetScreenId,
                        PanelFolderPath = targetFolderPath,
                        PanelName = panelItem.PanelName
                    });

            return true;
        }

        /// <summary>
        /// Migrates this instance.
        /// </summary>
        public void Migrate()
        {
            // Reports progress at 60. MigratePanelTOA later reports 68.
            Helper.ReportProgress(60, "Migrating panels...");

            // delete folder '1', the default.
            if (
                _domainLayer.ProjectService.TargetService.ScreenService.DoesIdExist(
                    1,
                    ScreenDesignItemType.Screen.ToString()))
            {
                // The hierarchy is reloaded after the removal and before any screen, folder or
                // content is created.
                _domainLayer.ProjectService.TargetService.ScreenService.RemoveElementAt(
                    1,
                    false,
                    ScreenDesignItemType.Screen);
                _domainLayer.ProjectService.TargetService.ScreenService.LoadHierarchyData();
            }


            // use navigation tree to retrieve hierarchy structure
            bool isSuccess = MigratePanels(_navigationService.NavigationTreeRoot);


            // migrate screen overlays - panels not in the switch navigation sequences.
            foreach (
                KeyValuePair<int, PanelItem> kv in from x in _panelServiceReader
                                                   where _navigationService.NavigationItems.All(y => y.PanelId != x.Key)
                                                   select x)
            {
                // Every panel id in the reader that no navigation item refers to gets a screen,
                // through a navigation item that carries only the PanelId. The &= operator does
                // not short-circuit, so each panel is still tried after a failure, and any failure
                // makes the result false.
                isSuccess &= CreateChildScreen(new NavigationItem { PanelId = kv.Key });
            }

            // A failure is only logged. The keypad, trigger-action and label steps below still
            // run.
            if (!isSuccess)
            {
                Helper.Log(EventLogEntryType.Error, "Panel migration failed.");
            }

            // Keypad settings are read from the panel keyed "Root".
            MigrateKeypadSettings(_serviceLocator.Resolve<IPanelServiceReader>()["Root"].ServiceXmlNavigator);
            // Trigger actions are migrated after every screen exists, because MigratePanelTOA
            // walks the mappings recorded by CreateChildScreen.
            MigratePanelTOA();

            // Written once, after the tree walk and the extra panels. The value stays 0 when no
            // panel matched the source initial screen. It is -1 when the matching folder's master
            // panel had no usable InitialPanelID.
            _domainLayer.ProjectService.TargetService.Target.Properties["Preferences;InitialScreenID"] = _initialScreenId;

            // Only Left and Icon master screens have their navigation switch labels updated. When
            // GetMasterScreens returns null, the ?. operator skips the update.
            var masterScreens = _domainLayer.ProjectService.TargetService.ScreenService.GetMasterScreens("Left");
            masterScreens?.ForEach(UpdateNavigationSwitchText);

            var iconScreens = _domainLayer.ProjectService.TargetService.ScreenService.GetMasterScreens("Icon");
            iconScreens?.ForEach(UpdateNavigationSwitchText);

            // rebuild master screen - helpful when updating master screen layouts
            _domainLayer.ProjectService.TargetService.ScreenService.GetTreeModel(ScreenDesignItemType.MasterScreen);
            // Logged once per run, as information, after all panel steps.
            global::LanreLix.FileLogger.Log(EventLogEntryType.Information, "3.0 and above supports global configuration for Left, Icon, Slider navigation. Previous version navigation button configuration is discarded and default is taken from latest version");
        }

        #endregion

        #region Methods

        private static void MigrateKeypadSettings(XPathNavigator serviceXmlNavigator)
        {
            // The numeric and string keypads are updated from the same navigator, independently of
            // each other.
            MigrateNumericKeypadSettigns(serviceXmlNavigator);
            MigrateStringKeypadSettings(serviceXmlNavigator);
        }

        private static void MigrateNumericKeypadSettigns(XPathNavigator serviceXmlNavigator)
        {
            // Selects the keypad setting whose Name is "Numeric". A null result means the panel
            // has no such setting.
            XPathNavigator keypadSettings =
                serviceXmlNavigator.SelectNode(
                    "/SoImagine/Services/Panel/{KeypadSettings}/KeypadSettings/KeypadSetting[{Name}='Numeric']");
            // First throws InvalidOperationException when the keypad folder has no child of type
            // "SystemNumericKeypad".
            IPropertyObject systemNumericKeypad = (IPropertyObject)((IScreenFolderModel)Utility.DomainLayer.ProjectService.TargetService.ScreenService
                .GetTreeModel(ScreenDesignItemType.KeypadFolder)).Children.First(x => x.Type == "SystemNumericKeypad");

            // Without a numeric setting, only Layout is reset to 0, and labels and font are left
            // as they are.
            if (keypadSettings == null)
            {
                systemNumericKeypad.Properties["Layout"] = 0;
                return;
            }

            XPathNodeIterator keysSettings = keypadSettings.Select("Property[@ID='KeySettings']/KeySettings/KeySetting");
            foreach (XPathNavigator setting in keysSettings)
            {
                string name = setting.GetStringValueFromProperty("Name");
                // Each key's "Label" property is written to the keypad property named after the
                // key's Name. SetPropertyValue throws when the keypad has no property of that
                // name.
                SetPropertyValue(setting, systemNumericKeypad, "Label", name);
            }

            XPathNodeIterator rangeSettings =
                keypadSettings.Select("Property[@ID='RangeSettings']/RangeSettings/RangeSetting");

            foreach (XPathNavigator setting in rangeSettings)
            {
                string name = setting.GetStringValueFromProperty("Name");
                // Range settings are copied the same way as key settings, by Name into the
                // keypad's matching property.
                SetPropertyValue(setting, systemNumericKeypad, "Label", name);
            }

            // Only an Order of exactly "CalculatorType" gives Layout 1. Any other value, or a
            // missing Order, gives 0.
            string orderStr = keypadSettings.GetStringValueFromProperty("Order");
            int layout = 0;
            if (!string.IsNullOrWhiteSpace(orderStr) && orderStr == "CalculatorType")
            {
                layout = 1;
            }

            systemNumericKeypad.Properties["Layout"] = layout;

            // When FontType holds a binding anywhere in its XML, the font is reset to 0; otherwise
            // its int value is copied. When FontType is absent, the font property is left
            // unchanged.
            var fontTypeNavigator = keypadSettings.SelectNode("{FontType}");
            if (fontTypeNavigator != null)
            {
                if (!fontTypeNavigator.OuterXml.Contains("Binding"))
                {
                    systemNumericKeypad.Properties["FontType"] = fontTypeNavigator.GetIntValueFromProperty("FontType");
                }
                else
                {
                    systemNumericKeypad.Properties["FontType"] = 0;
                }
            }
        }

        private static void MigrateStringKeypadSettings(XPathNavigator serviceXmlNavigator)
        {
            XPathNavigator keypadSettings =
                serviceXmlNavigator.SelectNode(
                    "/SoImagine/Services/Panel/{KeypadSettings}/KeypadSettings/KeypadSetting[{Name}='String']");

            // Unlike the numeric keypad, a missing string setting leaves the string keypad
            // entirely unchanged.
            if (keypadSettings == null)
            {
                return;
            }

            // First throws InvalidOperationException when the keypad folder has no child of type
            // "SystemStringKeypad". The folder is only looked up once a setting exists.
            IPropertyObject systemStringKeypad =
                (IPropertyObject)
                ((IScreenFolderModel)Utility.DomainLayer.ProjectService.TargetService.ScreenService.GetTreeModel(
                    ScreenDesignItemType.KeypadFolder)).Children.First(x => x.Type == "SystemStringKeypad");

            XPathNodeIterator keysSettings = keypadSettings.Select("Property[@ID='KeySettings']/KeySettings/KeySetting");
            foreach (XPathNavigator setting in keysSettings)
            {
                string name = setting.GetStringValueFromProperty("Name");
                // Source key names are translated before lookup. For example, a "ShiftL" key sets
                // the property "MoveLeft", while a key "A" sets "A".
                if (SystemStringKeypadMapping.ContainsKey(name))
                {
                    name = SystemStringKeypadMapping[name];
                }

                SetPropertyValue(setting, systemStringKeypad, "Label", name);
            }

            // The font handling is the same as for the numeric keypad: a binding gives 0, a plain
            // value is copied, and an absent FontType changes nothing.
            var fontTypeNavigator = keypadSettings.SelectNode("{FontType}");
            if (fontTypeNavigator != null)
            {
                if (!fontTypeNavigator.OuterXml.Contains("Binding"))
                {
                    systemStringKeypad.Properties["FontType"] = fontTypeNavigator.GetIntValueFromProperty("FontType");
                }
                else
                {
                    systemStringKeypad.Properties["FontType"] = 0;
                }
            }
        }

        /// <summary>
        /// Copies one property of a source setting element to the named property of the target
        /// object. When the source property's XML contains the text "Binding" anywhere, a
        /// language-table binding is stored. Otherwise the value is read as an int for "enum" or
        /// "int", as a bool, or as a string, by dataType matched case-insensitively. Any other
        /// dataType writes nothing.
        /// </summary>
        private static void SetPropertyValue(
            XPathNavigator settingNavigator,
            IPropertyObject propertyObject,
            string sourcePropertyId,
            string destinationPropertyName,
            string dataType = "string")
        {
            XPathNavigator sourceProperty = settingNavigator.SelectSingleNode("Property[@ID='" + sourcePropertyId + "']");
            // First throws InvalidOperationException when the target has no property named
            // destinationPropertyName. This happens before any value is read.
            var objectProperty = propertyObject.Properties.First(x => x.Name == destinationPropertyName);

            if (sourceProperty != null && sourceProperty.OuterXml.Contains("Binding"))
            {
                // The binding is built from the same property query as the check above, relative
                // to the setting element.
                objectProperty.Value = Utility.CreateLanguageTableBinding(
                    settingNavigator,
                    "Property[@ID='" + sourcePropertyId + "']");
            }
            else
            {
                switch (dataType.ToLowerInvariant())
                {
                    case ("enum"):
                    case ("int"):
                        propertyObject.Properties[destinationPropertyName] = settingNavigator.GetIntValueFromProperty(sourcePropertyId);
                        break;
                    case ("bool"):
                        propertyObject.Properties[destinationPropertyName] = settingNavigator.GetBooleanValueFromProperty(sourcePropertyId);
                        break;
                    case ("string"):
                        propertyObject.Properties[destinationPropertyName] = settingNavigator.GetStringValueFromProperty(sourcePropertyId);
                        break;
                }

            }
        }
        /// <summary>
        /// Adds the single control of a hardware configuration screen, named
        /// "HardwareConfiguration1", to the root container. Both of its alignments are set to 3.
        /// </summary>
        private void AddHardwareConfigurationControl(IPropertyObject container)
        {
            IPropertyObject hwConfObject =
                _domainLayer.ProjectService.FactoryAggregator.GraphicObjectModelFactory.CreateModel(
                    "HardwareConfiguration",
                    ModelType.GraphicObject);

            hwConfObject.Name = "HardwareConfiguration1";
            hwConfObject.Properties["ObjectAlignment;Horizontal"] = 3;
            hwConfObject.Properties["ObjectAlignment;Vertical"] = 3;
            container.PropertyObjects.Add(hwConfObject);
        }

        /// <summary>
        /// Replaces a switch inside the master's "_MainScreen" object. When no switch named
        /// switchName is found there, nothing changes. Otherwise the old switch is removed and
        /// updatedSwitch is added.
        /// </summary>
        private void AddUpdatedSwitch(IMasterScreen masterScreen, IPropertyObject updatedSwitch, string switchName)
        {
            IPropertyObject switchObject = GetSwitchObject(masterScreen, switchName);
            if (switchObject == null)
            {
                return;
            }

            masterScreen.PropertyObjects.FirstOrDefault(x => x.Name == "_MainScreen")?.PropertyObjects.Remove(switchObject);
            masterScreen.PropertyObjects.FirstOrDefault(x => x.Name == "_MainScreen")?.PropertyObjects.Add(updatedSwitch);
        }

        /// <summary>
        /// Writes targetScreenId to the InitialScreenID preference, but only when sourceScreenId
        /// equals the target reader's initial screen navigation id.
        /// </summary>
        private void CheckAndSetInitialScreenId(int sourceScreenId, int targetScreenId)
        {
            if (sourceScreenId != _serviceLocator.Resolve<ITargetServiceReader>().InitialScreenNavigationId)
            {
                return;
            }

            _domainLayer.ProjectService.TargetService.Target.Properties["Preferences;InitialScreenID"] = targetScreenId;
        }

        /// <summary>
        /// Builds a target Switch model from a source switch element. A null result from the Switch
        /// migrator means no switch could be built, and null is returned; callers then leave the
        /// master screen unchanged. Otherwise the name is forced to switchName before the model is
        /// created.
        /// </summary>
        private IPropertyObject CreateSwitchObject(XPathNavigator iconNavigator, string switchName, IScreen currentScreen)
        {
            var switchMigrator = new Switch(iconNavigator, currentScreen);

            var data = switchMigrator.Migrate();

            if (data == null)
            {
                return null;
            }

            data["Name"] = switchName;
            IPropertyObject belleroSwitch =
                _domainLayer.ProjectService.FactoryAggregator.GraphicObjectModelFactory.CreateModelFromData(
                    "Switch",
                    data);
            return belleroSwitch;
        }

        /// <summary>
        /// Builds a previous or next switch for a slide navigator. The Switch migrator's data is
        /// used, with its Visibility entry removed. Two state entries named "Press" and "Release",
        /// both built from the same source element, are appended. The switch is marked not movable,
        /// not removable and system.
        /// </summary>
        private IPropertyObject CreateSwitchObjectForSlideNavigator(XPathNavigator iconNavigator, string switchName, IScreen currentScreen)
        {
            var switchMigrator = new Switch(iconNavigator, currentScreen);

            var data = switchMigrator.Migrate();

            if (data == null)
            {
                return null;
            }

            var properties = data["Properties"] as List<object>;
            // Entries that are not dictionaries are passed over. When no entry is named
            // "Visibility", Remove receives null and the list stays the same.
            var visibility = properties?.FirstOrDefault(x => (x as Dictionary<string, object>)?["Name"].ToString() == "Visibility");
            properties?.Remove(visibility);

            var stateNavigator = new StateProperties(iconNavigator);
            var stateData = stateNavigator.Migrate();
            // Separate state dictionaries are built for the "Press" and "Release" entries.
            stateData["Name"] = "Press";
            properties?.Add(stateData);
            var releaseData = stateNavigator.Migrate();
            releaseData["Name"] = "Release";
            properties?.Add(releaseData);

            data["Name"] = switchName;

            data["IsMovable"] = false;
            data["IsRemovable"] = false;
            data["IsSystem"] = true;

            IPropertyObject belleroSwitch =
                _domainLayer.ProjectService.FactoryAggregator.GraphicObjectModelFactory.CreateModelFromData(
                    "Switch",
                    data);
            return belleroSwitch;
        }

        /// <summary>
        /// Returns null when the panel's Template is neither "Icon" nor "Slider", and
        /// MigratePanelTOA passes that null on unchanged. Otherwise it returns the Name of every
        /// Switch whose Type property is "NavigationSwitch". The "//" in the query searches the
        /// whole document, so the list may be empty.
        /// </summary>
        private List<string> GetIconNavigationSwitches(XPathNavigator navigator)
        {
            List<string> switches = null;
            var template = navigator.GetStringValueFromProperty("/SoImagine/Services/Panel/{Template}");
            if (template == "Icon" || template == "Slider")
            {
                switches = new List<string>();
                var iconSwitchSet = navigator.Select("//Switch[Property[@ID='Type']='NavigationSwitch']");
                if (iconSwitchSet != null)
                {
                    foreach (XPathNavigator iconSwitch in iconSwitchSet)
                    {
                        switches.Add(iconSwitch.GetStringValueFromProperty("Name"));
                    }
                }
            }

            return switches;
        }

        /// <summary>
        /// Reads the master panel's InitialPanelID. A missing or blank value gives -1, and a number
        /// is returned unchanged. Any other text is taken as a navigation item name and gives that
        /// item's PanelId, except that an item with Id 0 gives 0. For example, "12" gives 12, and
        /// "Home" for an item with Id 5 and PanelId 9 gives 9.
        /// </summary>
        private int GetInitialScreenIdForMasterScreen(PanelItem masterScreenItem)
        {
            var initialPanelNav =
                masterScreenItem.ServiceXmlNavigator.SelectNode("/SoImagine/Services/Panel/{InitialPanelID}")?.Value;

            if (string.IsNullOrWhiteSpace(initialPanelNav))
            {
                return -1;
            }

            if (int.TryParse(initialPanelNav, out var initialPanelId))
            {
                return initialPanelId;
            }

            var initialPanelItem = _serviceLocator.Resolve<INavigationServiceReader>()
                .NavigationItems.Find(x => x.Name == initialPanelNav);
            // Find returns null for an unknown name, which is treated like a missing InitialPanelID.
            return initialPanelItem == null ? -1 : initialPanelItem.Id == 0 ? 0 : initialPanelItem.PanelId;
        }

        /// <summary>
        /// Searches only the direct children of the "_MainScreen" object. It returns null when
        /// "_MainScreen" or a child with that name is missing.
        /// </summary>
        private IPropertyObject GetSwitchObject(IMasterScreen masterScreen, string switchName)
        {
            var mainScreenProperty = masterScreen.PropertyObjects.FirstOrDefault(x => x.Name == "_MainScreen");
            if (mainScreenProperty == null)
            {
                return null;
            }

            var switchObject = mainScreenProperty.PropertyObjects.FirstOrDefault(x => x.Name == switchName);
            return switchObject;
        }

        /// <summary>
        /// Returns the lowest id from 1 to 19999 that no element of this type uses, or -1 when all
        /// are taken. For example, ids {1, 2, 4} give 3. Ids are read again on each call, so two
        /// calls with no element added in between return the same id.
        /// </summary>
        private int GetUniqueId(ScreenDesignItemType type)
        {
            int[] ids = _domainLayer.ProjectService.TargetService.ScreenService.GetElementIds(type).ToArray();

            int uniqueId = -1;
            for (int i = 1; i <= 19999; i++)
            {
                if (!ids.Contains(i))
                {
                    uniqueId = i;
                    break;
                }
            }

            return uniqueId;
        }

        /// <summary>
        /// Builds the root container properties for a hardware configuration panel. The screen is
        /// made not movable and not removable. The label comes from the panel Name. Exactly one row
        /// of height "*" and one column of width "*" are always produced; no layout is read from
        /// the source.
        /// </summary>
        private List<object> MigrateHardwareConfigurationPanelProperties(
            XPathNavigator serviceXml,
            IScreen currentScreen)
        {
            currentScreen.Properties["IsMovable"] = false;
            currentScreen.Properties["IsRemovable"] = false;

            var panelProperties = new List<object>();
            currentScreen.Properties["NavigationSwitch;Label"] =
                serviceXml.GetStringValueFromProperty("/SoImagine/Services/Panel/{Name}");

            panelProperties.AddIfNotNull(
                Utility.GetDictionary(
                    "Label",
                    PropertyValueType.String,
                    serviceXml.GetStringValueFromProperty("/SoImagine/Services/Panel/{Name}")));

            // Each row entry is a dictionary whose "Value" holds the row's own property
            // dictionaries. MigratePanelProperties builds its rows and columns with the same
            // nesting.
            var rowDefinition = new Dictionary<string, object>
                                    {
                                        {
                                            "Value",
                                            new List<object>()
                                                {
                                                    Utility.GetDictionary("Height", PropertyValueType.String, "*")
                                                }
                                        }
                                    };

            var rowDefinitionList = Utility.GetDictionary(
                "Rows",
                PropertyValueType.List,
                PropertyValueType.String,
                new List<object> { rowDefinition });
            panelProperties.Add(rowDefinitionList);

            var colDefinition = new Dictionary<string, object>
                                    {
                                        {
                                            "Value",
                                            new List<object>()
                                                {
                                                    Utility.GetDictionary("Width", PropertyValueType.String, "*")
                                                }
                                        }
                                    };
            var colDefinitionList = Utility.GetDictionary(
                "Columns",
                PropertyValueType.List,
                PropertyValueType.String,
                new List<object> { colDefinition });

            panelProperties.Add(colDefinitionList);

            return panelProperties;
        }

        /// <summary>
        /// Builds the root container properties from the panel's Grid element or its Canvas
        /// element. The label is always added first. When the element is missing, only the label is
        /// returned.
        /// </summary>
        private List<object> MigratePanelProperties(XPathNavigator serviceXml, string panelType, IScreen currentScreen)
        {
            var panelProperties = new List<object>();

            // default
            bool isNavigationGrid = panelType.EndsWith("GridPanel");
            string xpath = isNavigationGrid ? "/SoImagine/Services/Panel/Grid" : "/SoImagine/Services/Panel/Canvas";

            currentScreen.Properties["NavigationSwitch;Label"] =
                serviceXml.GetStringValueFromProperty("/SoImagine/Services/Panel/{Name}");

            panelProperties.AddIfNotNull(
                Utility.GetDictionary(
                    "Label",
                    PropertyValueType.String,
                    serviceXml.GetStringValueFromProperty("/SoImagine/Services/Panel/{Name}")));

            XPathNavigator panelNavigator = serviceXml.SelectSingleNode(xpath);

            if (panelNavigator == null)
            {
                return panelProperties;
            }

            var migratePropertyFactory = new MigratePropertyFactory(panelNavigator, currentScreen);

            // Fill is migrated only when the source element has a Fill property.
            if (panelNavigator.SelectSingleNode("Property[@ID='Fill']") != null)
            {
                panelProperties.AddIfNotNull(migratePropertyFactory.GetProperty("Fill").Migrate());
            }

            if (isNavigationGrid)
            {
                // There is one row entry for each source RowDefinition whose Height reads
                // non-null. Rows without one are dropped, so the list may be shorter than the
                // source. For example, heights "Auto", none and "*" give two rows.
                List<object> rowDefinition = (from XPathNavigator row in
                                                   serviceXml.Select(xpath + "/" + Utility.CreatePropertyQuery("RowDefs") + "/RowDefinitions/RowDefinition")
                                                  let height = row.GetStringValueFromProperty("Height")
                                              where height != null
                                              select
                                                  new Dictionary<string, object>
                                                      {
                                                          {
                                                              "Value",
                                                              new[]
                                                                  {
                                                                      Utility
                                                                      .GetDictionary(
                                                                          "Height",
                                                                          PropertyValueType
                                                                          .String,
                                                                          height)
                                                                  }
                                                          }
                                                      }).Cast<object>().ToList();

                var rowDefinitionList = Utility.GetDictionary(
                    "Rows",
                    PropertyValueType.List,
                    PropertyValueType.String,
                    rowDefinition);
                panelProperties.Add(rowDefinitionList);


                // Columns follow the same rule as rows, so a column whose Width reads null is
                // dropped.
                List<object> columnDefinition = (from XPathNavigator column in
                                                      serviceXml.Select(
                                                       xpath + "/" + Utility.CreatePropertyQuery("ColumnDefs")
                                                       + "/ColumnDefinitions/ColumnDefinition")
                                                 let width = column.GetStringValueFromProperty("Width")
                                                 where width != null
                                                 select
                                                     new Dictionary<string, object>
                                                         {
                                                             {
                                                                 "Value",
                                                                 new[]
                                                                     {
                                                                         Utility
                                                                         .GetDictionary(
                                                                             "Width",
                                                                             PropertyValueType
                                                                             .String,
                                                                             width)
                                                                     }
                                                             }
                                                         }).Cast<object>().ToList();

                var columnDefinitionList = Utility.GetDictionary(
                    "Columns",
                    PropertyValueType.List,
                    PropertyValueType.String,
                    columnDefinition);
                panelProperties.Add(columnDefinitionList);

                // Each pair, a colour and its thickness, is migrated only when its Show flag reads
                // true. When the flag is false, the target keeps its defaults for that pair.
                if (panelNavigator.GetBooleanValueFromProperty("ShowBorder"))
                {
                    panelProperties.AddIfNotNull(migratePropertyFactory.GetProperty("Border").Migrate());
                    panelProperties.AddIfNotNull(migratePropertyFactory.GetProperty("BorderThickness").Migrate());
                }

                if (panelNavigator.GetBooleanValueFromProperty("ShowHorizontalLine"))
                {
                    panelProperties.AddIfNotNull(migratePropertyFactory.GetProperty("HorizontalLine").Migrate());
                    panelProperties.AddIfNotNull(migratePropertyFactory.GetProperty("HorizontalThickness").Migrate());
                }

                if (panelNavigator.GetBooleanValueFromProperty("ShowVerticalLine"))
                {
                    panelProperties.AddIfNotNull(migratePropertyFactory.GetProperty("VerticalLine").Migrate());
                    panelProperties.AddIfNotNull(migratePropertyFactory.GetProperty("VerticalThickness").Migrate());
                }
            }

            // This covers "ScrollViewer" and "ScrollableGridPanel". A "ScrollableGridPanel"
            // therefore gets both the grid properties above and the size and scroll direction.
            if (panelType.StartsWith("Scroll"))
            {
                panelProperties.AddIfNotNull(Utility.GetDictionary("Height", PropertyValueType.Int, panelNavigator.GetIntValueFromProperty("Height")));
                panelProperties.AddIfNotNull(Utility.GetDictionary("Width", PropertyValueType.Int, panelNavigator.GetIntValueFromProperty("Width")));
                panelProperties.AddIfNotNull(migratePropertyFactory.GetProperty("ScrollDirection").Migrate());
            }

            return panelProperties;
        }

        /// <summary>
        /// Creates the screen folder of a navigation folder with its master screen, as the screen
        /// design adds a folder: the folder, named after the folder's panel, under the first-level
        /// folder of its navigation path (or under "Screens"), then a master screen of the panel's
        /// template with the folder's id at its head. The master's layout follows the parent
        /// folder, and its navigation switches are taken from the panel.
        /// </summary>
        private bool CreateMasterScreen(int panelId, out IScreenFolderModel masterScreenFolder)
        {
            masterScreenFolder = null;
            NavigationItem navigationItem = _navigationService.NavigationItems.Find(x => x.PanelId == panelId);
            // False when no navigation item has this panel id or when the panel reader has no
            // entry for it. MigratePanels then returns false and skips the whole folder, children
            // included.
            if (navigationItem == null || !_panelServiceReader.Contains(panelId))
            {
                return false;
            }

            PanelItem panelItem = _panelServiceReader[panelId];
            var screenService = _domainLayer.ProjectService.TargetService.ScreenService;

            // The same folders as CreateChildScreen puts the panels of this folder in.
            int[] overlayIds = navigationItem.NavigationPath.Replace(".Frame1", string.Empty).Split('.').Select(int.Parse).ToArray();
            // For example, a folder panel "Setup" with path "3.7", where panel 3 is "Main", gives
            // parent "Screens\Main" and folder "Screens\Main\Setup". A one-level path gives parent
            // "Screens".
            string parentFolderPath = overlayIds.Length > 1 ? @"Screens\" + _panelServiceReader[overlayIds[0]].PanelName : "Screens";
            string folderPath = parentFolderPath + @"\" + panelItem.PanelName;

            // The id is counted among Folder ids, and the master screen below takes the same id.
            int folderId = GetUniqueId(ScreenDesignItemType.Folder);
            screenService.AddFolderElement(panelItem.PanelName, parentFolderPath, folderId);

            // The master screen's type follows the panel's template, mapped like a panel type. For
            // example, template "Slider" gives "Slide".
            var masterScreen = _domainLayer.ProjectService.FactoryAggregator.GraphicObjectModelFactory.CreateScreenModel(Getv30PanelType(panelItem.PanelTemplate)) as IMasterScreen;
            if (masterScreen == null)
            {
                return false;
            }

            masterScreen.Id = folderId;
            masterScreen.Description = string.Empty;
            masterScreen.Name = "MasterScreen";
            masterScreen.ClearStackPanel();
            screenService.AddElement(masterScreen, folderPath, 0);
            screenService.SetScreens(masterScreen);

            // The tree is read after the folder and master screen are added, so both the parent
            // folder and the new folder can be found by path.
            var screensTree = screenService.GetTreeModel(ScreenDesignItemType.ScreenFolder) as ITreeModel;
            UpdateMasterLayout(masterScreen, TreeModelHelper.GetFolder(screensTree, parentFolderPath));

            // A slider below the first level has no previous and next switches of its own.
            switch (masterScreen.MasterScreenType)
            {
                // The Left case changes no switch; it only records the source toggle's name. Icon
                // replaces S_Home. A first-level Slide replaces S_Prev and S_Next.
                case "Left":
                    UpdateLeftSwitch(masterScreen, panelItem.ServiceXmlNavigator);
                    break;
                case "Icon":
                    UpdateIconSwitch(masterScreen, panelItem.ServiceXmlNavigator);
                    break;
                case "Slide" when overlayIds.Length > 1:
                    UpdateFolderLevelSliderPanel(masterScreen);
                    break;
                case "Slide":
                    UpdateSliderSwitches(masterScreen, panelItem.ServiceXmlNavigator);
                    break;
            }

            // Success depends on finding the new folder in the tree read above. The out parameter
            // then lets MigratePanels set the folder's initial screen.
            masterScreenFolder = TreeModelHelper.GetFolder(screensTree, folderPath);
            return masterScreenFolder != null;
        }

        private bool MigratePanels(NavigationFolder navigationRoot)
        {
            // The master screen is created before any child, so each child's folder exists when
            // CreateChildScreen adds screens to it.
            bool isSuccess = CreateMasterScreen(navigationRoot.PanelId, out IScreenFolderModel masterScreenFolder);

            if (!isSuccess)
            {
                return false;
            }

            // use initial screen defined in master screen panel
            var res = GetInitialScreenIdForMasterScreen(_panelServiceReader[navigationRoot.PanelId]);

            // res is what GetInitialScreenIdForMasterScreen returned: a source panel id, 0 or -1.
            // It is stored as it is, without being mapped to a new screen id.
            if (navigationRoot.PanelId == _sourceInitialScreenId && _initialScreenId == 0)
            {
                _initialScreenId = res;
            }

            foreach (NavigationItem navigationItem in navigationRoot.Children)
            {
                // Children with PanelId 0 are skipped, whether they are folders or leaves.
                if (navigationItem.PanelId == 0)
                {
                    continue;
                }

                var folder = navigationItem as NavigationFolder;
                if (folder != null)
                {
                    // Subfolders recurse depth-first in child order, and &= keeps walking siblings
                    // after a failure.
                    isSuccess &= MigratePanels(folder);
                }
                else
                {
                    isSuccess &= CreateChildScreen(navigationItem);
                    // The child that is this master's initial panel sets the folder's initial
                    // screen from its new id. A child with no mapping, which happens when
                    // CreateChildScreen returned early, is skipped.
                    if (navigationItem.PanelId == res && _panelIdMappings.Exists(x => x.OldNavigationId == navigationItem.Id))
                    {
                        masterScreenFolder.HandleInitialScreenId(0, _panelIdMappings.Find(x=> x.OldNavigationId == navigationItem.Id).NewPanelId);
                    }
                }
            }

            return isSuccess;
        }

        private void UpdateLeftNavigationSwitchText(IMasterScreen leftMasterScreen)
        {
            try
            {
                // A NavigationId that is missing or not an int is read as 0. The switch Text is
                // set only when the element with that id is of Screen type and its name differs
                // from the NavigationId text. An exception stops the remaining switches and is
                // logged with the master's name.
                foreach (IPropertyObject navigationProperty in leftMasterScreen.GetNavigationSwitches())
                {
                    var navIdText = navigationProperty.Properties["NavigationId"]?.ToString();
                    if (string.IsNullOrEmpty(navIdText) || !int.TryParse(navIdText, out var navId))
                    {
                        navId = 0;
                    }

                    IScreen element = _domainLayer.ProjectService.TargetService.ScreenService.GetElement(
                        navId,
                        ScreenDesignItemType.Screen);

                    if (element != null
                        && element.Type == ScreenDesignItemType.Screen.ToString()
                        && element.Name != navIdText)
                    {
                        navigationProperty.Properties["Text"] = element.Name;
                    }
                }
            }
            catch
            {
                Helper.Log(EventLogEntryType.Error, string.Format("Failed to Update LeftNavigation Switch Text for MasterScreen {0}", leftMasterScreen.Name));
            }
        }
        private void MigratePanelTOA()
        {
            Helper.ReportProgress(68, "Migrating panel TOA...");

            // Iterates a copy of the mappings. Every mapping's OldPanelId was present in the
            // reader when CreateChildScreen recorded it, so the indexer finds it.
            foreach (PanelIdMapping pim in _panelIdMappings.ToList())
            {
                PanelItem panelItem = _panelServiceReader[pim.OldPanelId];

                // Mappings with OldNavigationId 0 are looked up as Content elements, and all
                // others as Screen elements, each under the new id.
                IScreen currentScreen = pim.OldNavigationId == 0
                                            ? Utility.DomainLayer.ProjectService.TargetService.ScreenService.GetElement(
                                                pim.NewPanelId,
                                                ScreenDesignItemType.Content)
                                            : Utility.DomainLayer.ProjectService.TargetService.ScreenService.GetElement(
                                                pim.NewPanelId,
                                                ScreenDesignItemType.Screen);

                XPathNavigator triggerActionsNavigator =
                    panelItem.ServiceXmlNavigator.SelectNode("/SoImagine/Services/Panel/TriggerActions");

                // Panels without TriggerActions are skipped. The migrator also receives the
                // panel's navigation switch names, which are null for templates other than Icon
                // and Slider.
                if (triggerActionsNavigator != null)
                {
                    _serviceLocator.Resolve<IMigrateTriggerActions>()
                        .Migrate(
                            triggerActionsNavigator,
                            (IScreenModel)currentScreen,
                            GetIconNavigationSwitches(panelItem.ServiceXmlNavigator));
                }
            }
        }

        /// <summary>
        /// Used for a slider master below the first level. Loop is turned off on "F1" inside
        /// "Blank1", and "S_Prev" and "S_Next" are removed from "_MainScreen". Each step is skipped
        /// when its object is missing.
        /// </summary>
        private void UpdateFolderLevelSliderPanel(IMasterScreen masterScreen)
        {
            IPropertyObject mainScreenProperty = masterScreen.PropertyObjects.FirstOrDefault(x => x.Name == "_MainScreen");
            if (mainScreenProperty == null)
            {
                return;
            }

            IPropertyObject blankPanel = mainScreenProperty.PropertyObjects.FirstOrDefault(x => x.Name == "Blank1");
            IPropertyObject firstScreen = blankPanel?.PropertyObjects.FirstOrDefault(x => x.Name == "F1");
            if (firstScreen != null)
            {
                firstScreen.Properties["Loop"] = false;
            }

            var previousSwitch = mainScreenProperty.PropertyObjects.FirstOrDefault(x => x.Name == "S_Prev");
            if (previousSwitch != null)
            {
                mainScreenProperty.PropertyObjects.Remove(previousSwitch);
            }

            var nextSwitch = mainScreenProperty.PropertyObjects.FirstOrDefault(x => x.Name == "S_Next");
            if (nextSwitch != null)
            {
                mainScreenProperty.PropertyObjects.Remove(nextSwitch);
            }
        }

        private void UpdateIconSwitch(IMasterScreen masterScreen , XPathNavigator panelNavigator)
        {
            IPropertyObject currentSwitch = GetSwitchObject(masterScreen, "S_Home");
            if (currentSwitch == null)
            {
                return;
            }

            // Takes the first Canvas/Switch found under any Canvas/Grid/Canvas of the panel, in
            // document order.
            XPathNavigator iconNavigator = null;
            foreach (XPathNavigator grid in panelNavigator.Select("/SoImagine/Services/Panel/Canvas/Grid/Canvas"))
            {
                if (grid.SelectSingleNode("Canvas/Switch") != null)
                {
                    iconNavigator = grid.SelectSingleNode("Canvas/Switch");
                    break;
                }
            }

            if (iconNavigator == null)
            {
                return;
            }

            IPropertyObject belleroSwitch = CreateSwitchObject(iconNavigator, "S_Home", masterScreen);
            if (belleroSwitch == null)
            {
                return;
            }

            // The new switch keeps the alignment of the S_Home switch it replaces and is marked
            // system, not movable and not removable.
            belleroSwitch.Properties["ObjectAlignment"] = currentSwitch.Properties["ObjectAlignment"];
            belleroSwitch.Properties["IsMovable"] = false;
            belleroSwitch.Properties["IsRemovable"] = false;
            belleroSwitch.Properties["IsSystem"] = true;

            AddUpdatedSwitch(masterScreen, belleroSwitch, "S_Home");
            // The source switch name is recorded only after the replacement has been made. An
            // earlier return leaves the dictionary unchanged.
            if (!_masterPanelObjects.ContainsKey(iconNavigator.GetStringValueFromProperty("Name")))
            {
                _masterPanelObjects.Add(iconNavigator.GetStringValueFromProperty("Name"), "S_Home");
            }
        }

        private void UpdateLeftSwitch(IMasterScreen masterScreen, XPathNavigator panelNavigator)
        {
            XPathNavigator leftToggleNavigator = null;
            // Takes the first ToggleSwitch that is a direct child of any Canvas/Canvas/Canvas. The
            // master screen itself is not changed; the source name is only mapped to
            // "_ToggleSwitch".
            foreach (XPathNavigator tabRow in panelNavigator.Select("/SoImagine/Services/Panel/Canvas/Canvas/Canvas"))
            {
                if (tabRow.SelectSingleNode("ToggleSwitch") != null)
                {
                    leftToggleNavigator = tabRow.SelectSingleNode("ToggleSwitch");
                    break;
                }
            }

            if (leftToggleNavigator == null)
            {
                return;
            }

            if (!_masterPanelObjects.ContainsKey(leftToggleNavigator.GetStringValueFromProperty("Name")))
            {
                _masterPanelObjects.Add(leftToggleNavigator.GetStringValueFromProperty("Name"), "_ToggleSwitch");
            }
        }

        private void UpdateMasterLayout(IMasterScreen master, IScreenFolderModel parent)
        {
            // With no parent folder, or with a parent of Screen type, the master takes the parent
            // layout.
            if (parent == null || parent.Type == ScreenDesignItemType.Screen.ToString())
            {
                master.ChangeToParentLayout();
                return;
            }

            string parentMasterType = parent.MasterScreen?.MasterScreenType;
            string currentMasterType = master.MasterScreenType;
            var parentType = CommonHelper.Parse(parent.Type);
            // A Left master inside a Left master's ScreenFolder, or an Icon inside an Icon, takes
            // the child layout. For example, Icon under Left gives parent layout, and a parent
            // with no master screen also gives parent layout. Parent types other than ScreenFolder
            // keep the current layout.
            if (((parentMasterType == "Left" && currentMasterType == "Left")
                 || (parentMasterType == "Icon" && currentMasterType == "Icon")) && (parentType == ScreenDesignItemType.ScreenFolder))
            {
                master.ChangeToChildLayout();
                return;
            }

            if (parentType == ScreenDesignItemType.ScreenFolder)
            {
                master.ChangeToParentLayout();
            }
        }

        private void UpdateNavigationSwitchText(IMasterScreen masterScreen)
        {
            try
            {
                foreach (IPropertyObject navigationProperty in masterScreen.GetNavigationSwitches())
                {
                    var navIdText = navigationProperty.Properties["NavigationId"]?.ToString();
                    // A NavigationId that is missing or not an int is read as 0, and the lookup
                    // uses that id.
                    if (string.IsNullOrEmpty(navIdText) || !int.TryParse(navIdText, out var navId))
                    {
                        navId = 0;
                    }

                    IScreen element = _domainLayer.ProjectService.TargetService.ScreenService.GetElement(
                        navId,
                        ScreenDesignItemType.Screen);

                    if (element != null
                        && element.Type == ScreenDesignItemType.Screen.ToString()
                        && element.Name != navIdText)
                    {
                        // navId is a new screen id: the screen's mapping (not a content's, whose
                        // ids are counted apart) gives the source navigation item it came from.
                        PanelIdMapping mapping =
                            _panelIdMappings.FirstOrDefault(x => x.NewPanelId == navId && x.PanelFolderPath != "Contents");
                        // The source navigation item is looked up by the mapping's
                        // OldNavigationId. When mapping is null, the comparison is with null.
                        NavigationItem navigationItem =
                            _navigationService.NavigationItems.FirstOrDefault(x => x.Id == mapping?.OldNavigationId);

                        if (mapping != null)
                        {
                            // The last segment of the folder path is taken, for example
                            // "Screens\Main\Setup" gives "Setup". With no backslash, LastIndexOf
                            // gives -1 and the whole path is used.
                            string panelName =
                                mapping.PanelFolderPath.Substring(mapping.PanelFolderPath.LastIndexOf(@"\") + 1);
                            XPathNavigator navigator =
                                _panelServiceReader.GetNavigationSwitchNavigator(navigationItem.Name, panelName);

                            if (navigator != null)
                            {
                                // When the source switch text contains a <Binding> element, one
                                // language-table binding object is assigned to both the screen's
                                // label and the switch text. Otherwise the same plain string is
                                // written to both.
                                if (navigator.InnerXml.Contains("<Binding>"))
                                {
                                    var labelProperty =
                                        element.Properties.GetProperty(
                                            "NavigationSwitch",
                                            "Label");
                                    var textProperty = navigationProperty.Properties.GetProperty("Text");
                                    IBinding binding =
                                        Utility.CreateLanguageTableBinding(
                                            navigator,
                                            "{Text}/Text/{Text}");
                                    labelProperty.Value = textProperty.Value = binding;
                                }
                                else
                                {
                                    element.Properties["NavigationSwitch;Label"] =
                                        navigationProperty.Properties["Text"] =
                                        navigator.GetStringValueFromProperty("{Text}/Text/{Text}");
                                }
                            }
                        }
                    }
                }
            }

            catch
            {
                // Any exception stops the rest of this master's switches and is only logged.
                // Migrate then goes on with the next master screen.
                global::LanreLix.FileLogger.Log(EventLogEntryType.Error, string.Format("Failed to Update Navigation Switch Text for MasterScreen {0}", masterScreen.Name));
            }
        }

        private void UpdateSliderSwitches(IMasterScreen masterScreen, XPathNavigator panelNavigator)
        {
            // The first and second Switch children of the panel's top canvas become the previous
            // and next switches. Either may be absent, and each is handled on its own.
            XPathNavigator previousSwitchNavigator = panelNavigator.SelectSingleNode("/SoImagine/Services/Panel/Canvas/Switch[1]");
            XPathNavigator nextSwitchNavigator = panelNavigator.SelectSingleNode("/SoImagine/Services/Panel/Canvas/Switch[2]");

            // *************** PREVIOUS SWITCH ***************
            if (previousSwitchNavigator != null)
            {
                PreviousSwitchName = previousSwitchNavigator.SelectNode("{Name}")?.Value;

                IPropertyObject existingPreviousSwitch = GetSwitchObject(masterScreen, "S_Prev");
                IPropertyObject belleroSwitch = CreateSwitchObjectForSlideNavigator(previousSwitchNavigator, "S_Prev", masterScreen);
                // The new switch takes the Location and ObjectAlignment of the existing S_Prev
                // before replacing it.
                belleroSwitch.Properties["Location"] = existingPreviousSwitch.Properties["Location"];
                belleroSwitch.Properties["ObjectAlignment"] = existingPreviousSwitch.Properties["ObjectAlignment"];
                AddUpdatedSwitch(masterScreen, belleroSwitch, "S_Prev");

                // The source name is mapped to "S_Prev" the first time it is seen.
                if (!_masterPanelObjects.ContainsKey(PreviousSwitchName))
                {
                    _masterPanelObjects.Add(PreviousSwitchName, "S_Prev");
                }
            }

            // *************** NEXT SWITCH ***************
            if (nextSwitchNavigator != null)
            {
                NextSwitchName = nextSwitchNavigator.SelectNode("{Name}")?.Value;

                IPropertyObject existingNextSwitch = GetSwitchObject(masterScreen, "S_Next");
                IPropertyObject belleroSwitch = CreateSwitchObjectForSlideNavigator(nextSwitchNavigator, "S_Next", masterScreen);
                // The next switch takes the Location and ObjectAlignment of the existing S_Next,
                // the same way as the previous switch.
                belleroSwitch.Properties["Location"] = existingNextSwitch.Properties["Location"];
                belleroSwitch.Properties["ObjectAlignment"] = existingNextSwitch.Properties["ObjectAlignment"];
                AddUpdatedSwitch(masterScreen, belleroSwitch, "S_Next");

                // The source name is mapped to "S_Next" the first time it is seen.
                if (!_masterPanelObjects.ContainsKey(NextSwitchName))
                {
                    _masterPanelObjects.Add(NextSwitchName, "S_Next");
                }
            }
        }

        #endregion
    }
}
