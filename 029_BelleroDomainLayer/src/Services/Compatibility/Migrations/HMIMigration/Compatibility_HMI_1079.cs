/*
 * Rewrites the target description stored in Target.dat, which ScreenMigrator reads and writes as
 * nested dictionaries and lists. When the target's Series is one of the listed legacy names,
 * Migrate sets Series and Model to a general PC target chosen by brand. It also updates the
 * RuntimeSeries, RuntimeModel and Resolution entries inside the TargetInfo property and appends an
 * Orientation entry. Resolution strings are matched against a resolution list loaded from an XML
 * file under the data path, and a swapped-size match marks portrait. Linux targets can also lose
 * their WindowSettings property, and the file is written back only when something changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.Device;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Bellero.Infrastructure.Interfaces.Compatibility;
using System.IO;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// 修改 target.dat 文件当中 PS5000,PS4000,PE4000B,PC/AT,HMIBUxx,HMIBPxx,HMIPWx5xx,HMIPWx7xx,HMIPVx7xx,HMIPUx7xx,HMIPPx7xx,HMIPTx7xx,HMIPRx7xx,HMIPUx9xx,HMIPPx9xx,
    /// HMIPPx10xx,HMIPSPx7xx,HMIPSPx9xx,HMIBxx,HMIDM,HMIBM,HMIPSOx7，HMIPSOx5,HMIPEPx9,PC/AT  的Series属性，修改为IPC/PC/AT，Model属性修改为GENERAL_PC_ZALLANEX；
    /// 添加属性Orientation。
    /// </summary>
    internal class Compatibility_HMI_1079 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// Replaced by a freshly loaded list on each GetResolution call, so it holds only the
        /// entries of the latest load.
        /// </summary>
        public IList<ITargetResolution> Resolutions { get; internal set; }

        private readonly string _currentProjectCachePath;
        private ITargetService targetService;
        /// <summary>
        /// Resolved from the service locator on first access and kept in the field afterwards.
        /// </summary>
        protected ITargetService TargetService => targetService ?? (targetService = DomainServiceLocator.Default.Resolve<ITargetService>());

        private string FileName = "Target.dat";

        /// <summary>
        /// Series values that trigger the rewrite; the stored Series value is compared against
        /// these strings by equality.
        /// </summary>
        private List<string> listLitaNonSupported = new List<string>() { "PS5000", "PS4000", "PE4000B", "PC/AT", "HMIBUxx", "HMIBPxx", "HMIPWx5xx", "HMIPWx7xx", "HMIPVx7xx", "HMIPUx7xx", "HMIPPx7xx", "HMIPTx7xx", "HMIPRx7xx", "HMIPUx9xx", "HMIPPx9xx", "HMIPPx10xx", "HMIPSPx7xx", "HMIPSPx9xx", "HMIBxx", "HMIDM", "HMIBM", "HMIPSOx7", "HMIPSOx5", "HMIPEPx9", "PC/AT" };

        public Compatibility_HMI_1079(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            _currentProjectCachePath = currentProjectCachePath;
        }

        // 升级
        public void Migrate()
        {
            bool isRealChange = false;
            // A null result ends the migration with nothing changed or written.
            var xmlData = ScreenMigrator.Read(FileName);
            if (xmlData == null)
                return;
            // TargetId must be a dictionary and Properties a list, or the file is left as it is.
            if (!(xmlData["TargetId"] is Dictionary<string, object> targetDic))
                return;
            if (!(xmlData["Properties"] is List<object> targetProperties))
                return;

            // serial and model 替换
            if(targetDic.ContainsKey("Series") && listLitaNonSupported.Contains<object>(targetDic["Series"]))
            {
                // Migrate the configuration
                string modeSetting = "GENERAL_PC_ZALLANEX";
                // The Peltetro brand gets its own general PC model; any other brand, or an
                // unresolved environment service, keeps the default.
                var env = DomainServiceLocator.Default.Resolve<IApplicationEnvService>();
                if (env != null && env.Brand == Brand.Peltetro)
                {
                    modeSetting = "GENERAL_PC_PELTETRO";
                }

                targetDic["Series"] = "IPC/PC/AT";  // IPC/PC/AT
                targetDic["Model"] = modeSetting;

                foreach (var propertyDic in targetProperties)
                {
                    var propertyInfo = propertyDic as IDictionary<string, object>;

                    // Properties are scanned until the one named TargetInfo is found; entries that
                    // are not dictionaries are skipped.
                    if (propertyInfo != null && propertyInfo.TryGetValue("Name", out string name))
                    {
                        if (name == "TargetInfo")
                        {
                            // Without a list value the property loop ends here, so no Orientation
                            // entry is added and isRealChange stays false.
                            if (!propertyInfo.TryGetValue("Value", out List<object> valueArray))
                            {
                                break;
                            }
                            int isPortrait = 0;
                            foreach (var runtimeInfo in valueArray)
                            {
                                var settingPair = runtimeInfo as IDictionary<string, object>;
                                if (settingPair == null)
                                    continue;
                                // Inside this switch, continue moves on to the next entry and the
                                // Resolution case's break only leaves the switch, so every entry
                                // is visited either way.
                                switch (settingPair["Name"])
                                {
                                    case "RuntimeSeries":
                                        settingPair["Value"] = "IPC/PC/AT";
                                        continue;
                                    case "RuntimeModel":
                                        settingPair["Value"] = modeSetting;
                                        continue;
                                    case "Resolution":
                                        // For example "1024x768" matching a listed entry is
                                        // replaced by that entry's display value with isPortrait
                                        // 0, and an unmatched size becomes an empty string.
                                        settingPair["Value"] = GetResolution(settingPair["Value"].ToString(), out isPortrait);
                                        break;
                                    default:
                                        continue;
                                }
                            }
                            // Orientation takes the portrait flag from the last Resolution entry
                            // seen, or 0 when TargetInfo has none.
                            var newDic = new Dictionary<string, object>
                            {
                                { "Name", "Orientation" },
                                { "Type", "Int" },
                                { "Value", isPortrait },
                            };

                            valueArray.Add(newDic); // Orientation
                            isRealChange = true;
                            break;
                        }
                    }
                }
            }

            // WindowSettings feature have changed for Linux targets.
            // We are going to remove WindowSettings property if this specific migration scenario appears.
            if (isRealChange || RemoveWindowSettingsForLinuxTargets(targetProperties))
            {
                ScreenMigrator.Write(FileName, xmlData);
            }
        }

        private static bool RemoveWindowSettingsForLinuxTargets(ICollection<object> targetProperties)
        {
            // With no TargetOSType property the value is null, the Linux check fails and nothing
            // is removed.
            var targetOSProperty = targetProperties.OfType<IDictionary<string, object>>().Where(property => property["Name"].ToString() == "TargetOSType")?.FirstOrDefault();
            var targetSO = targetOSProperty?["Value"].ToString();

            if (targetSO == "Linux")
            {
                var windowSettingProperty = targetProperties.OfType<IDictionary<string, object>>().Where(property => property["Name"].ToString() == "WindowSettings")?.FirstOrDefault();
                if (windowSettingProperty == null)
                    return false;
                // Only the first WindowSettings property is removed; returning true makes Migrate
                // write the file.
                targetProperties.Remove(windowSettingProperty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Look up the resolution in the resolution list
        /// </summary>
        /// <param name="resolutionValue">resolution string value</param>
        /// <param name="portrait">is portrait or not</param>
        /// <returns>special resolution value</returns>
        private string GetResolution(string resolutionValue, out int portrait)
        {
            LoadResolutionsFromXml();

            portrait = 0;
            // For "640x480 (portrait:480x640)" the split yields "640", "480 (portrait:480" and
            // "640)"; the second part fails a direct parse, so the text before "(" gives height
            // 480.
            var sizeArray = resolutionValue.Split('x');

            if (!int.TryParse(sizeArray[1].Trim(), out int resolutionHeight))
            {
                if (!int.TryParse(sizeArray[1].Split('(')?[0].Trim(), out resolutionHeight))
                    return string.Empty;
            }

            // small resolutions like  640x480\(portrait:480x640\)
            if (int.TryParse(sizeArray[0].Trim(), out int resolutionWidth))
            {
                // An exact width and height match returns that entry's display value with portrait
                // 0.
                var resolution = Resolutions.FirstOrDefault(x => (x.ResolutionY == resolutionHeight && x.ResolutionX == resolutionWidth));
                if (resolution == null) // Portrait
                {
                    // No exact match means the size is taken as portrait. This second lookup
                    // matches when both fields equal the swapped values, e.g. 480x640 finds
                    // 640x480, and portrait becomes 1 even when this lookup also fails.
                    resolution = Resolutions.FirstOrDefault(x => (x.ResolutionY == resolutionWidth && x.ResolutionX == resolutionHeight));
                    portrait = 1;
                }

                if (resolution != null)
                    return resolution.DisplayValue;
            }
            // Reached when the width does not parse, with portrait 0, or when neither lookup
            // matches, with portrait already set to 1.
            return string.Empty;
        }

        /// <summary>
        /// Load resolutions from xml
        /// </summary>
        private void LoadResolutionsFromXml()
        {
            // The list is rebuilt on every call, so a missing file or root element leaves it
            // empty; GetResolution then misses every lookup and returns an empty string with
            // portrait 1 for a parseable size.
            Resolutions = new List<ITargetResolution>();

            var filepath = Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "DeviceInfo");
            filepath += "//IPC-PCAT-Resolutions.xml";
            if (!File.Exists(filepath))
                return;

            var element = XDocument.Load(filepath).Element("Resolutions");
            if (element == null)
                return;

            // Child elements whose width or height is missing or not positive yield null and are
            // skipped; the default flag is not used here.
            element.Elements().ForEach(r =>
            {
                var item = ToResolution(r, out var isDefault);
                if (item != null)
                    Resolutions.Add(item);
            });
        }

        private static bool GetBoolValue(XElement element, string attribute)
        {
            // A missing attribute gives null, which fails to parse, so the result is false.
            if (!bool.TryParse(element.Attribute(attribute)?.Value, out bool value))
                return false;
            return value;
        }

        private static int GetIntValue(XElement element, string attribute)
        {
            // A missing or non-numeric attribute gives 0, which ToResolution treats as invalid.
            if (!int.TryParse(element.Attribute(attribute)?.Value, out int value))
                return 0;
            return value;
        }

        private TargetResolution ToResolution(XElement element, out bool isDefault)
        {
            isDefault = false;
            var width = GetIntValue(element, "Width");
            if (width <= 0)
                return null;

            var height = GetIntValue(element, "Height");
            if (height <= 0)
                return null;

            // Name is null when the attribute is absent.
            var name = element.Attribute("Name")?.Value;
            var supportPortrait = GetBoolValue(element, "IsPortraitSupported");
            isDefault = GetBoolValue(element, "IsDefault");

            return new TargetResolution(width, height, name, false)
            {
                IsPortraitSupported = supportPortrait,
            };
        }
    }
}
