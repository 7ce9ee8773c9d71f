/*
 * Builds and updates device target objects from Lua configuration scripts under the common scripts
 * root. On first use, every ConfigurationByTarget.lua below TargetConfigurations/Target is
 * registered under a series/baseboard key. Each key's combined script table is assembled only when
 * first requested, from shared Base component scripts plus the target's own definition and value
 * scripts. CreateTarget, CreateDefaultTarget and ChangeTarget pick a key from the device info,
 * derive default properties, overlay target-specific and saved values, and register per-property
 * validation functions through the event publisher. The script dictionary and the ignored-property
 * map are filled together in one locked pass, and the map is read only after that pass has run.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

using Bellero.DomainLayer;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.DomainLayer.Models.Device;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.Infrastructure.Constants;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.Utilities;

using WPFLocalizeExtension.Extensions;

#endregion Using Directives

namespace Bellero.DomainLayer.Services.Target
{
    using Target = Bellero.DomainLayer.Models.Device.Target;
    /// <summary>
    /// Keeps the parsed script dictionary for its whole lifetime. Script files changed on disk
    /// afterwards are not read again by this instance.
    /// </summary>
    [CoverageExclude("Add testcases shortly")]
    internal class TargetFactory : ITargetFactory
    {
        #region Constructors

        /// <summary>
        /// Five of the six dependencies are checked for null. hiddenFeature is stored as given and
        /// is used only when CreateTarget meets device info it cannot resolve.
        /// </summary>
        public TargetFactory(IApplicationEnvService envServcie, IScriptAccessService scriptService, ITargetPropertyFactory targetPropertyFactory, IDeviceInfoInternal deviceInfo, IEventPublisher publisher, IHiddenFeatureService hiddenFeature)
        {
            if (envServcie == null)
                throw new ArgumentNullException();
            if (scriptService == null)
                throw new ArgumentNullException();
            if (targetPropertyFactory == null)
                throw new ArgumentNullException();
            if (deviceInfo == null)
            {
                throw new ArgumentNullException();
            }

            if (publisher == null)
            {
                throw new ArgumentNullException(nameof(publisher));
            }

            _deviceInfo = deviceInfo;
            _envServcie = envServcie;
            _scriptService = scriptService;
            _targetPropertyFactory = targetPropertyFactory;
            _eventPublisher = publisher;
            _hiddenFeature = hiddenFeature;
            // Starts empty. GetScriptDictionary adds one entry per registered model key, holding
            // the top-level key names of that target's PropertyValues script.
            ignoredProperties = new Dictionary<HmiModelKey, ReadOnlyCollection<string>>();
        }

        #endregion Constructors

        #region Private Properties

        /// <summary>
        /// Resolved from the service locator on every access rather than cached, so each use gets
        /// whatever instance the locator currently returns.
        /// </summary>
        private IDesignTimeMetadata designTimeMetadata => DomainServiceLocator.Default.Resolve<IDesignTimeMetadata>();

        /// <summary>
        /// Every access goes through GetScriptDictionary, which builds the dictionary once and then
        /// returns the same instance.
        /// </summary>
        private ScriptDictionary Targets => GetScriptDictionary();

        #endregion Private Properties

        #region Public Methods

        /// <summary>
        /// Looks up the key list stored for the target's model key. GetModelKey with non-null
        /// device info reads Targets, which triggers the dictionary build first. A key never stored
        /// makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public IReadOnlyList<string> IgnoredProperties(ITarget target)
        {
            return ignoredProperties[GetModelKey(target.TargetDeviceInfo)];
        }

        /// <summary>
        /// Re-points an existing target at the script for its current device info and rebuilds its
        /// defaults. The script is set first because every later step reads target.Script.
        /// Exceptions propagate; otherwise the result is always true.
        /// </summary>
        public bool ChangeTarget(ITarget target)
        {
            var script = Targets[GetModelKey(target.TargetDeviceInfo)];
            target.SetScript(script);
            // Defaults come from the combined base and target definitions and values assembled by
            // PrepareScript.
            target.Properties.Defaults = GetDefaultProperties((IScriptTable)target.Script, "PropertyDefinition", "PropertyValues");

            // Marks the TargetInfo property and all of its descendants as non-default.
            foreach (var property in target.Properties.FirstOrDefault(x => x.Name == TargetDefines.TargetInfo).DescendantsAndSelfSafe())
            {
                property.IsDefault = false;
            }

            // The key constant is spelled Perferences in TargetDefines and is used exactly as
            // spelled.
            var preferences = (IPropertyCollectionCore)target.Properties[TargetDefines.Perferences];
            if (preferences != null)
            {
                // The preference TargetName is set to the device series code, and the model value
                // is filled in by TargetHelper.
                preferences[TargetDefines.TargetName] = target.TargetDeviceInfo.SeriesCode;
                TargetHelper.SetTargetModelValue(preferences, target);
            }

            // Order matters here. Values are reset to the new defaults first. Then Preferences is
            // flagged non-default, certificate properties are moved, SpecificPropertyValues
            // overrides are applied on top, the Ethernet flag is set, and validators are
            // registered against the final property tree.
            target.AdjustPropertiesToDefaults();
            ChangePreferenceIsDefaultProperty(target.Properties);
            UpdateNoOfCertificationAndCrl(target);
            UpdateProperty(target.Properties, (IScriptTable)target.Script, "PropertyDefinition", "SpecificPropertyValues");
            UpdateEthernetPort(target);
            UpdateValidationFunctions(target, target.Properties);
            // Category metadata is refreshed from this script's CategoryDefinition for the rebuilt
            // property tree.
            designTimeMetadata.Update(new ScriptAccessInformation(script, "CategoryDefinition"), target.Properties, target.Type);

            // Validators are registered again on a worker thread. The continuation has no options,
            // so the default ValidateTargetPropertyEvent is published even if that task faults.
            Task.Run(() => UpdateValidationFunctions(target, target.Properties))
                .ContinueWith(t => _eventPublisher.Publish(default(ValidateTargetPropertyEvent)));

            return true;
        }

        /// <summary>
        /// Builds the brand's default target. Any exception in the process is swallowed and null is
        /// returned.
        /// </summary>
        public ITarget CreateDefaultTarget()
        {
            try
            {
                Target target = null;
                // GetModelKey(null) returns a fixed brand-specific key. That key is not checked
                // against Targets, and the indexer returns null for keys it does not hold.
                target = GetTargetWithDefaults("Target", Targets[GetModelKey(null)]);
                // Both branches write the same four TargetInfo fields. Only series and model
                // differ; the resolution is the same and the orientation is 0 in both cases.
                if (_envServcie.Brand.Equals(Brand.Peltetro))
                {
                    if (target.Properties[TargetDefines.TargetInfo] is IPropertyCollectionCore targetInfo)
                    {
                        targetInfo[TargetDefines.RuntimeSeries] = PeltetroRuntimeSeries;
                        targetInfo[TargetDefines.RuntimeModel] = PeltetroRuntimeModel;
                        targetInfo[TargetDefines.Resolution] = DefaultTargetResolution;
                        targetInfo[TargetDefines.Orientation] = PeltetroOrientation;
                    }
                }
                else
                {
                    if (target.Properties[TargetDefines.TargetInfo] is IPropertyCollectionCore targetInfo)
                    {
                        targetInfo[TargetDefines.RuntimeSeries] = RuntimeSeries;
                        targetInfo[TargetDefines.RuntimeModel] = RuntimeModel;
                        targetInfo[TargetDefines.Resolution] = DefaultTargetResolution;
                        targetInfo[TargetDefines.Orientation] = 0;
                    }
                }

                // The device info is resolved from the TargetInfo values just written. The
                // series/model pair must therefore be known to _deviceInfo, because its result is
                // dereferenced inside GetTargetDeviceInfo.
                target.Id = TargetDefines.DefaultTargetId;
                target.TargetDeviceInfo = GetTargetDeviceInfo(target.Properties[TargetDefines.TargetInfo] as IPropertyCollectionCore);

                Task.Run(() => UpdateValidationFunctions(target, target.Properties))
                    .ContinueWith(t => _eventPublisher.Publish(default(ValidateTargetPropertyEvent)));

                return target;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// data must contain a string "Type" and a dictionary "TargetId", otherwise
        /// ArgumentException is thrown. Null is returned when the device info cannot be resolved;
        /// in that case CheckAvailableTarget records an error message.
        /// </summary>
        public ITarget CreateTarget(IDictionary<string, object> data)
        {
            Target target = null;
            if (!data.TryGetValue<string>("Type", out string targetType))
            {
                throw new ArgumentException();
            }

            if (!data.TryGetValue<IDictionary<string, object>>("TargetId", out IDictionary<string, object> targetIdData))
            {
                throw new ArgumentException("data");
            }

            var targetId = new TargetIdentifier(targetIdData);
            var targetDeviceInfo = _deviceInfo.GetTargetDeviceInfo(targetId);
            if (CheckAvailableTarget(targetDeviceInfo) == null)
            {
                return null;
            }

            // The target starts from script defaults and specific overrides. Saved values are
            // merged in afterwards.
            target = GetTargetWithDefaults(targetType, Targets[GetModelKey(targetDeviceInfo)]);
            target.TargetDeviceInfo = targetDeviceInfo;
            target.TargetId = targetId;

            // Serializes each default property with a non-null value into its save dictionary
            // form, so that saved data can be merged by name on top.
            var propertyData = new List<object>();
            if (target.Properties?.Defaults != null)
            {
                foreach (var defaultProperty in target.Properties.Defaults.Where(x => x.Value != null))
                {
                    propertyData.Add(defaultProperty.GetSaveDictionary());
                }
            }

            // Example: defaults [A=1, B=2] and saved [B=5, C=7] give [C=7, A=1, B=5]. B is
            // overwritten in place, and the unknown C is inserted at the front by MergeData.
            if (data.ContainsKey("Properties"))
            {
                MergeData(propertyData, data["Properties"] as IList<object>);
            }

            // The merged list is parsed back into property objects and appended to the target's
            // collection.
            var properties = _targetPropertyFactory.GetPropertiesFromData(new Dictionary<string, object> { { "Properties", propertyData } });
            if (properties != null)
            {
                properties.ForEach(p => target.Properties.Add(p));
            }

            if (target.Properties != null)
            {
                // Recomputes IsDefault by comparing each property, recursively, with the
                // same-named default.
                foreach (var property in target.Properties)
                {
                    UpdateDefaultOf(property, target.Properties.Defaults);
                }

                (properties as IDisposable)?.Dispose();

                // The early returns below skip resolution matching, metadata refresh, the Ethernet
                // flag and validator registration.
                var targetInfo = target.Properties[TargetDefines.TargetInfo] as IPropertyCollectionCore;
                if (targetInfo == null)
                {
                    return target;
                }

                var resolutionStr = targetInfo[TargetDefines.Resolution] as string;
                if (string.IsNullOrEmpty(resolutionStr))
                {
                    return target;
                }

                // The resolution is matched by its display string, such as "1024 x 600". If
                // nothing matches, Resolution is set to null.
                var resolution = target.TargetDeviceInfo?.Resolutions.FirstOrDefault(x => x.DisplayValue.Equals(resolutionStr));
                // Orientation 1 builds a new TargetResolution with the same X, Y and name, and
                // true as the fourth argument. Any other orientation keeps the matched instance.
                if (resolution != null && targetInfo[TargetDefines.Orientation] is int orientation && orientation == 1)
                {
                    target.TargetDeviceInfo.Resolution = new TargetResolution(resolution.ResolutionX, resolution.ResolutionY, resolution.ResolutionName, true);
                }
                else
                {
                    target.TargetDeviceInfo.Resolution = resolution;
                }

                // Category metadata is refreshed for the target's script and its final property
                // tree.
                designTimeMetadata?.Update(new ScriptAccessInformation((IScriptTable)target.Script, "CategoryDefinition"), target.Properties, target.Type);
                UpdateEthernetPort(target);

                Task.Run(() => UpdateValidationFunctions(target, target.Properties))
                    .ContinueWith(t => _eventPublisher.Publish(default(ValidateTargetPropertyEvent)));
            }

            return target;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Only the top-level Preferences entry is flagged, matched by ordinal name. Its children
        /// keep their own IsDefault values.
        /// </summary>
        private static void ChangePreferenceIsDefaultProperty(IPropertyCollectionCore properties)
        {
            var preference = properties?.FirstOrDefault(x => x.Name.Equals(TargetDefines.Perferences, StringComparison.Ordinal));
            if (preference != null)
            {
                preference.IsDefault = false;
            }
        }

        /// <summary>
        /// A directory directly under "Target" gives the key (dirName, ""). A deeper directory
        /// gives (parentName, dirName). For example, Target/S1 yields (S1, "") and Target/S1/B2
        /// yields (S1, B2).
        /// </summary>
        private static HmiModelKey CreateHmkModelKey(DirectoryInfo dir)
        {
            if (dir.Parent == null || !string.Equals(dir.Parent.Name, "Target", StringComparison.Ordinal))
            {
                return new HmiModelKey(dir.Parent?.Name, dir.Name);
            }
            else
            {
                return new HmiModelKey(dir.Name, string.Empty);
            }
        }

        /// <summary>
        /// Cuts the body between the first "return {" and the first "} end" and wraps it as a
        /// Struct property entry named name. Example: "return { A = 1 } end" gives body " A = 1 ",
        /// emitted inside Default = Struct{ Value = { A = 1 } }.
        /// </summary>
        private static string CreatePropertyDefString(string luaText, string name)
        {
            var mr = returnRegEx.Match(luaText);
            var me = endRegEx.Match(luaText);

            var firstIndex = 0;
            // When "return {" is absent, the body starts at index 0.
            if (mr.Success)
            {
                firstIndex = mr.Index + mr.Length;
            }
            var lastIndex = 0;
            // When "} end" is absent, lastIndex stays 0. Substring then gets a negative length and
            // throws, unless firstIndex is also 0.
            if (me.Success)
            {
                lastIndex = me.Index;
            }
            var proprtyBody = luaText.Substring(firstIndex, lastIndex - firstIndex);

            var sb = new StringBuilder();
            sb.Append("\t\t{Name = \"");
            sb.Append(name);
            sb.Append("\", Type = 'Struct',\r\n");
            sb.Append("\t\t\tDefault = Struct{\r\n");
            sb.Append("\t\t\t\tValue = {");
            sb.Append(proprtyBody);
            sb.Append("\n\t\t\t\t}\r\n");
            sb.Append("\t\t\t}\r\n");
            sb.Append("\t\t},\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Takes the text between the first "{" and the last "}" and emits it as a "name = { ...
        /// }," table entry. Example: "return { X = 2 }" gives "\tname = {\r\n\t\t X = 2 \t},".
        /// Missing braces produce a negative length in Substring, which throws.
        /// </summary>
        private static string CreatePropertyValueString(string luaText, string name)
        {
            var mr = returnRegEx.Match(luaText);
            var me = endRegEx.Match(luaText);

            var firstIndex = luaText.IndexOf("{", StringComparison.OrdinalIgnoreCase) + 1;
            var lastIndex = luaText.LastIndexOf("}", StringComparison.OrdinalIgnoreCase);
            var proprtyBody = luaText.Substring(firstIndex, lastIndex - firstIndex);

            var sb = new StringBuilder();
            sb.Append("\t");
            sb.Append(name);
            sb.Append(" = {\r\n\t\t");
            sb.Append(proprtyBody);
            sb.Append("\t},\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// Resolves a script through the target's directory chain. When that yields an empty path,
        /// it falls back to the TargetConfigurations/Target/Default script of the same name.
        /// </summary>
        private static string FilePath(string filename, IList<string> dirs)
        {
            var path = ScriptFilePathHelper.GetBelleroScriptFilePath(filename, dirs.ToArray());
            if (!string.IsNullOrEmpty(path))
                return path;

            return ScriptFilePathHelper.GetBelleroScriptFilePath(filename, "TargetConfigurations", "Target",
                    "Default");
        }
        /// <summary>
        /// Returns the .lua path only if the file exists, otherwise null.
        /// </summary>
        private static string FindLuaPath(string path, string file)
        {
            var luaPath = Path.Combine(path, file + ".lua");
            if (!File.Exists(luaPath))
            {
                return null;
            }

            return luaPath;
        }

        /// <summary>
        /// Returns the path only when ConfigurationByTarget.lua exists in the directory, otherwise
        /// null.
        /// </summary>
        private static string GetConfigurationByTarget(string path)
        {
            var filePath = Path.Combine(path, "ConfigurationByTarget.lua");
            if (!File.Exists(filePath))
            {
                return null;
            }
            return filePath;
        }

        /// <summary>
        /// Returns every repeat occurrence after the first. For example, [A, B, A, A] gives [A, A].
        /// The check uses List.Contains with default equality, so the cost grows quadratically with
        /// the input.
        /// </summary>
        private static T[] GetDuplicate<T>(IEnumerable<T> source)
        {
            var unique = new List<T>();
            var duplicate = new List<T>();
            foreach (var item in source)
            {
                if (unique.Contains(item))
                    duplicate.Add(item);
                else
                    unique.Add(item);
            }
            return duplicate.ToArray();
        }

        /// <summary>
        /// Assembles one target's script table in two stages. First, each component listed in
        /// Configurations has its Base PropertyDefinition.lua and PropertyValues.lua rewritten into
        /// a single definition function and a single values table. Second, these are merged with
        /// the target-specific scripts found along the directory chain. Any exception in the second
        /// stage yields null.
        /// </summary>
        private static IScriptTable PrepareScript(IScriptAccessService scriptService, IApplicationEnvService envService, IScriptTable configurationByTarget, string configPath)
        {
            var targetPropertySb = new StringBuilder(); //Target Property Definition
            var targetValueSb = new StringBuilder();    //Target Value 
            // Maps each component name that appears more than once to a counter starting at 0. The
            // counter drives the numbered property names below.
            var duplicate = GetDuplicate(configurationByTarget["Configurations"].ToList().OfType<IScriptTable>().Select(x => x.ToValue<string>()).ToList()).Distinct().Select(x => new KeyValuePair<string, int>(x, 0)).ToDictionary(x => x.Key, x => x.Value);
            //Prepare full path of lua property script
            foreach (var comp in configurationByTarget["Configurations"].ToList().OfType<IScriptTable>().Select(x => x.ToValue<string>()))
            {
                var defPath = Path.Combine(envService.CommonScriptsRootPath, "TargetConfigurations", "Base", comp);
                try
                {
                    NeoLuaHelper.CreateTable(); // To load Linq Library 
                    var count = 0;
                    // TryGetValue resets count to 0 for non-repeated components. Repeated ones get
                    // 1, 2 and so on, in list order.
                    if (duplicate.TryGetValue(comp, out count))
                    {
                        count++;
                        duplicate[comp] = count;
                    }
                    var luaPath = FindLuaPath(defPath, "PropertyDefinition");
                    if (luaPath != null)
                    {
                        var luaText = File.ReadAllText(luaPath);
                        // Naming example: Configurations {Ethernet, Serial, Serial} gives
                        // Ethernet1, Serial1 and Serial2. A single Ethernet still gets the suffix
                        // 1; any other single component keeps its plain name.
                        targetPropertySb.Append(CreatePropertyDefString(luaText, count == 0 ? comp == "Ethernet" ? string.Format("{0}{1}", comp, 1) : comp : string.Format("{0}{1}", comp, count)));
                    }

                    luaPath = FindLuaPath(defPath, "PropertyValues");
                    if (luaPath != null)
                    {
                        var luaText = File.ReadAllText(luaPath);
                        targetValueSb.Append(CreatePropertyValueString(luaText, count == 0 ? comp == "Ethernet" ? string.Format("{0}{1}", comp, 1) : comp : string.Format("{0}{1}", comp, count)));
                    }
                }
                catch (Exception)
                {
                    // A failure on one component ends the loop. Components read before it stay in
                    // the builders, and later ones are dropped.
                    break;
                }
            }
            var targetPropertyScript = new StringBuilder();
            // The definitions are wrapped as a function returning a table, so they can later be
            // called through Invoke. The values stay a plain returned table.
            targetPropertyScript.Append("return function()\r\n\treturn {\r\n");
            targetPropertyScript.Append(targetPropertySb);
            targetPropertyScript.Append("\t}\r\nend");

            var targetPropValueScript = new StringBuilder();
            targetPropValueScript.Append("return {\r\n");
            targetPropValueScript.Append(targetValueSb);
            targetPropValueScript.Append("\r\n}");

            var basePropTable = NeoLuaHelper.CreateTable();
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(targetPropertyScript.ToString())))
            using (var propValueStream = new MemoryStream(Encoding.UTF8.GetBytes(targetPropValueScript.ToString())))
            {
                // Both generated scripts are loaded from in-memory UTF-8 streams, and the streams
                // are disposed once loading finishes.
                var basePropTableScriptProp = scriptService.Get(stream);
                var basePropTableScriptValue = scriptService.Get(propValueStream);
                basePropTable.SetMemberValue("PropertyDefinition", basePropTableScriptProp.ToValue());
                basePropTable.SetMemberValue("PropertyValues", basePropTableScriptValue.GetWrappedTable());
            }

            var finalTable = NeoLuaHelper.CreateTable();

            try
            {
                // The chain is TargetConfigurations, Target, then the configPath segments after
                // "Target". FilePath uses it to find the most specific script.
                var tDir = new List<string>() { "TargetConfigurations", "Target" };
                tDir.AddRange(TargetDirs(configPath));

                var dstScript = FilePath("PropertyDefinition", tDir);
                var dstCateScript = FilePath("PropertyDefinition", tDir);
                var dstValueScript = FilePath("PropertyValues", tDir);

                var specTable = NeoLuaHelper.CreateTable();
                specTable.SetMemberValue("PropertyValues", scriptService.Get(dstValueScript, false).GetWrappedTable());

                // The base component definitions are merged and sorted with the target's own
                // PropertyDefinition and CategoryDefinition results.
                var combinedTablePropDef = NeoLuaHelper.MergeAndSortTable(basePropTable.Invoke("PropertyDefinition"), scriptService.Get(dstCateScript, false).Invoke("PropertyDefinition"), scriptService.Get(dstCateScript, false).Invoke("CategoryDefinition"));
                // The base component values are merged with the target's PropertyValues table.
                var combinedTableValueDef = NeoLuaHelper.MergeTable(basePropTable["PropertyValues"], specTable["PropertyValues"]);
                var combinedCate = NeoLuaHelper.MergeAndSortTable(scriptService.Get(dstScript, false).Invoke("CategoryDefinition"));

                finalTable.SetMemberFunction("CategoryDefinition", combinedCate);
                finalTable.SetMemberFunction("PropertyDefinition", combinedTablePropDef);
                finalTable.SetMemberValue("PropertyValues", combinedTableValueDef.GetWrappedTable());
                // SpecificPropertyValues comes from the ConfigurationByTarget table itself.
                // UpdateProperty later applies it over the defaults.
                finalTable.SetMemberValue("SpecificPropertyValues", configurationByTarget["PropertyValues"].GetWrappedTable());
                return finalTable;
            }
            catch (Exception)
            {
            }
            // The indexer stores this null, and because it checks Script for null, a later access
            // for the same key runs PrepareScript again.
            return null;
        }

        /// <summary>
        /// Keeps the path segments after the last "Target" segment, splitting on backslash only.
        /// For example, ...\Target\S1\B2 gives [S1, B2]. A path without a "Target" segment returns
        /// all of its segments.
        /// </summary>
        private static IEnumerable<string> TargetDirs(string configPath) => configPath.Split('\\').AsEnumerable().Reverse().TakeWhile(x => x != "Target").Reverse();

        /// <summary>
        /// Works on a copy of the Defaults list. When top-level TrustedCertificates and
        /// IssuersCertificates both exist and OPCSettings/SecurityPolicy holds neither, both are
        /// moved under SecurityPolicy, removed from the top level, and the copy is assigned back to
        /// Defaults.
        /// </summary>
        private static void UpdateDefaultNoOfCertificationAndCrl(ITarget target)
        {
            if (target != null && target.Properties != null)
            {
                if (target.Properties.Defaults == null)
                {
                    return;
                }

                var defaults = new List<IProperty>(target.Properties.Defaults);

                var trustedCert = defaults.FirstOrDefault(x => x.Name == "TrustedCertificates");
                var issuerCert = defaults.FirstOrDefault(x => x.Name == "IssuersCertificates");

                if (trustedCert != null && issuerCert != null)
                {
                    var opcSettings = defaults.FirstOrDefault(x => x.Name == "OPCSettings");
                    var securityPolicies = opcSettings?.Children.FirstOrDefault(x => x.Name == "SecurityPolicy");
                    if (securityPolicies != null)
                    {
                        var securityPolicy1TrustedCert = securityPolicies.Children.FirstOrDefault(x => x.Name == "TrustedCertificates");
                        var securityPolicy1IssuerCert = securityPolicies.Children.FirstOrDefault(x => x.Name == "IssuersCertificates");

                        if (securityPolicy1TrustedCert == null && securityPolicy1IssuerCert == null)
                        {
                            securityPolicies.Add(trustedCert);
                            securityPolicies.Add(issuerCert);
                            defaults.Remove(trustedCert);
                            defaults.Remove(issuerCert);
                            target.Properties.Defaults = defaults;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches by name at each level and sets IsDefault from a value comparison, then recurses
        /// into the children. prop.Value is dereferenced, so any property that finds a same-named
        /// default must have a value.
        /// </summary>
        private static void UpdateDefaultOf(IProperty prop, IEnumerable<IProperty> defaults)
        {
            var defProperty = defaults.FirstOrDefault(p => p.Name == prop.Name);
            if (defProperty == null)
            {
                return;
            }
            prop.IsDefault = IPropertyValueExtensions.IsSame(prop.Value, defProperty.Value);
            foreach (var child in prop.Value.Children)
            {
                UpdateDefaultOf(child, defProperty.Value.Children);
            }
        }

        /// <summary>
        /// Copies overriding values onto the base properties by matching names. A changed nested
        /// leaf makes the call return true after all siblings at that level are processed.
        /// Top-level leaves have no parent, so they do not affect the result.
        /// </summary>
        private static bool UpdatePropertyCore(IEnumerable<IProperty> baseProps, IEnumerable<IProperty> newProps)
        {
            var changed = false;
            // Only base properties that have a same-named overriding property are visited. The
            // others keep their values and flags.
            foreach (var item in baseProps.Where(x => newProps.Any(y => y.Name == x.Name)))
            {
                // A collection value recurses into its children. Anything else is treated as a
                // leaf and replaced by the overriding value.
                var curPropValue = item.Value as IEnumerable<IProperty>;
                var updatedValue = newProps.First(x => x.Name == item.Name).Value;
                if (curPropValue == null)
                {
                    item.Value = updatedValue;
                    item.IsDefault = false;
                    if (item.Parent != null)
                        changed = true;
                }
                else
                {
                    // Example: base OPCSettings{Port=1} with override OPCSettings{Port=2}. Port is
                    // a nested leaf, so the inner call returns true and OPCSettings is also
                    // flagged non-default.
                    if (UpdatePropertyCore(curPropValue, updatedValue as IEnumerable<IProperty>))
                    {
                        item.IsDefault = false;
                        changed = true;
                    }
                }
            }
            return changed;
        }

        #endregion Private Methods

        /// <summary>
        /// Publishes a DeviceValidationAddedEvent only when a function was found. The parameters
        /// are wrapped as read-only, and the name is returned unchanged.
        /// </summary>
        private string AddToValidator(ITarget target, IProperty property, Dictionary<string, object> parameters, string functionName, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction)
        {
            if (validationFunction != null)
            {
                _eventPublisher.Publish(new DeviceValidationAddedEvent(target, property, validationFunction, new ReadOnlyDictionary<string, object>(parameters)));
            }

            return functionName;
        }
        /// <summary>
        /// Returns its input unchanged. For null it first records a localized "not supported"
        /// message under "Target", using the resource key as the text when no localized value is
        /// found.
        /// </summary>
        private ITargetDeviceInfo CheckAvailableTarget(ITargetDeviceInfo targetDevInfo)
        {
            // BelleRo not working for unsupported target
            if (targetDevInfo == null)
            {
                // invalidate device
                var uiResourceKey = nameof(Localization.ERROR_MESSAGE_TARGETSETTING_NOT_SUPPORTED);
                var uiMessage = LocExtension.GetLocalizedValue<string>(Localization.FeedbackZoneLocalizationAssembly + uiResourceKey) ?? uiResourceKey;
                _hiddenFeature.AddErrorMessage("Target", uiMessage);
            }
            return targetDevInfo;
        }

        /// <summary>
        /// Yields null when ConfigurationByTarget.lua is missing, fails to load, or lacks a
        /// Configurations entry. GetScriptDictionary skips such directories.
        /// </summary>
        private IScriptTable GetBaseTable(IScriptAccessService scriptService, string configPath)
        {
            var configPropertyScript = GetConfigurationByTarget(configPath);
            if (configPropertyScript == null)
            {
                return null;
            }

            var table = scriptService.Get(configPropertyScript, false);
            if (table == null)
            {
                return null;
            }

            if (!table.ContainsKey("Configurations"))
            {
                return null;
            }

            return table;
        }

        /// <summary>
        /// Both entries must be present. The definition is invoked as a function, while the values
        /// are read as a table. The result is never null; an empty list is returned instead.
        /// </summary>
        private IList<IProperty> GetDefaultProperties(IScriptTable script, string definitionName, string valuesName)
        {
            IList<IProperty> retVal = null;
            if (script.ContainsKey(definitionName)
                && script.ContainsKey(valuesName))
            {
                var specificTbl = script.Invoke(definitionName);
                var specificValues = script[valuesName];
                retVal = _targetPropertyFactory.GetPropertiesData(specificTbl, specificValues);
            }

            return retVal ?? new List<IProperty>();
        }

        /// <summary>
        /// Returns the top-level key names of the target-specific PropertyValues script, found
        /// along the same directory chain that PrepareScript uses. Any failure yields an empty
        /// list.
        /// </summary>
        private IList<string> GetIgnoreProperties(string configPath)
        {
            try
            {
                var file = "PropertyValues";
                var tDir = new List<string>() { "TargetConfigurations", "Target" };
                tDir.AddRange(TargetDirs(configPath));
                var scriptName = FilePath(file, tDir);
                return _scriptService.Get(scriptName, false).ToDictionary().Select(x => x.Key).ToList();
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Reads only TargetConfigurations/Target/PropertyValues, without any per-target
        /// directories. Any failure yields an empty list.
        /// </summary>
        private IList<string> GetIgnoreProperties()
        {
            try
            {
                var file = "PropertyValues";
                var tDir = new string[] { "TargetConfigurations", "Target" };
                var scriptName = ScriptFilePathHelper.GetBelleroScriptFilePath(file, tDir);
                return _scriptService.Get(scriptName, false).ToDictionary().Select(x => x.Key).ToList();
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Falls back in this order: the exact (series, baseboard) key, then the first registered
        /// key with the same series in dictionary order, then ("Default", ""). For example, series
        /// S1 with an unknown baseboard picks (S1, "") when that key is registered.
        /// </summary>
        private HmiModelKey GetModelKey(ITargetDeviceInfo info = null)
        {
            //if input info is null, choose Default target profile according to the brand.
            if (info == null)
            {
                // These keys are fixed per brand and are not checked against Targets.
                return _envServcie.Brand.Equals(Brand.Peltetro) ? new HmiModelKey("AU", "0x10000C00") : new HmiModelKey("AU", "0x14000C80");
            }

            var key = new HmiModelKey(info.SeriesCode, info.BaseboardId);
            if (Targets.ContainsKey(key))
            {
                return key;
            }

            var seriesKey = Targets.Keys.FirstOrDefault(x => string.Equals(x.Series, info.SeriesCode, StringComparison.Ordinal));
            // FirstOrDefault returns default(HmiModelKey), whose parts are null. Keys built by the
            // constructor hold empty strings instead of null, so a real key never equals it.
            if (seriesKey != default(HmiModelKey))
            {
                return seriesKey;
            }

            return new HmiModelKey("Default", string.Empty);
        }

        /// <summary>
        /// Uses double-checked locking: the first check avoids the lock once the dictionary is
        /// built, and the second stops two threads from building it twice.
        /// </summary>
        private TargetFactory.ScriptDictionary GetScriptDictionary()
        {
            if (_scriptDictionary != null)
            {
                return _scriptDictionary;
            }

            lock (_scriptLoadLock)
            {
                if (_scriptDictionary != null)
                {
                    return _scriptDictionary;
                }

                var cfgDir = new DirectoryInfo(Path.Combine(_envServcie.CommonScriptsRootPath, "TargetConfigurations", "Target"));

                // Every directory below TargetConfigurations/Target that holds a
                // ConfigurationByTarget.lua becomes a candidate target.
                var dirs = cfgDir.EnumerateFiles("ConfigurationByTarget.lua", SearchOption.AllDirectories).Select(x => x.Directory);

                var dic = new TargetFactory.ScriptDictionary(_scriptService, _envServcie);

                foreach (var dir in dirs)
                {
                    // Only the ConfigurationByTarget table is loaded here. The full script is
                    // assembled by PrepareScript on the first indexer access for that key.
                    var table = GetBaseTable(_scriptService, dir.FullName);
                    if (table != null)
                    {
                        var model = CreateHmkModelKey(dir);
                        // Add overwrites the entry, so when two directories map to the same key,
                        // the one enumerated later wins, both here and in ignoredProperties.
                        dic.Add(model, table, dir.FullName);
                        ignoredProperties[model] = new ReadOnlyCollection<string>(GetIgnoreProperties(dir.FullName));
                    }
                }

                // The field is assigned only after all entries are added, so callers outside the
                // lock never see a half-filled dictionary.
                _scriptDictionary = dic;

                return dic;
            }
        }

        /// <summary>
        /// Needs both series and model to be non-empty, otherwise it returns null. The resolution
        /// is matched by display value, falling back to the first available one when the resolution
        /// string is empty.
        /// </summary>
        private ITargetDeviceInfo GetTargetDeviceInfo(IPropertyCollectionCore targetInfoProperty)
        {
            ITargetDeviceInfo info = null;

            if (targetInfoProperty != null)
            {
                var series = targetInfoProperty[TargetDefines.RuntimeSeries] as string;
                var model = targetInfoProperty[TargetDefines.RuntimeModel] as string;
                var resolution = targetInfoProperty[TargetDefines.Resolution] as string;

                if (!string.IsNullOrEmpty(series) && !string.IsNullOrEmpty(model))
                {
                    // The returned info is dereferenced on the next line, so the series/model pair
                    // must be known to _deviceInfo.
                    info = _deviceInfo.GetTargetDeviceInfo(series, model);

                    info.Resolution = !string.IsNullOrEmpty(resolution) ? info.Resolutions.FirstOrDefault(x => x.DisplayValue == resolution) : info.Resolutions.FirstOrDefault();
                }
            }
            return info;
        }

        /// <summary>
        /// Sets the script, derives defaults from it, applies SpecificPropertyValues over them,
        /// relocates the certificate properties, and then updates category metadata, in that order.
        /// </summary>
        private Target GetTargetWithDefaults(string targetType, IScriptTable script)
        {
            var retVal = new Target(targetType, _scriptService, _eventPublisher);
            retVal.SetScript(script);
            var properties = GetDefaultProperties((IScriptTable)retVal.Script, "PropertyDefinition", "PropertyValues");
            retVal.Properties.Defaults = properties;
            UpdateProperty(retVal.Properties, (IScriptTable)retVal.Script, "PropertyDefinition", "SpecificPropertyValues");
            UpdateNoOfCertificationAndCrl(retVal);

            designTimeMetadata.Update(new ScriptAccessInformation(script, "CategoryDefinition"), retVal.Properties, retVal.Type);

            return retVal;
        }

        /// <summary>
        /// Merges saved property dictionaries into dst by Name. Unknown items are inserted at the
        /// front, keeping their order; matched items are overwritten, list-merged or merged
        /// recursively. Each src item needs Name and Type keys. On each side "Default" is preferred
        /// over "Value".
        /// </summary>
        private void MergeData(IList<object> dst, IList<object> src)
        {
            if (dst == null || src == null)
            {
                return;
            }
            var searchStartIndex = 0;
            foreach (var srcChildItem in src.OfType<IDictionary<string, object>>())
            {
                var itemName = srcChildItem["Name"].ToString();
                var srcChildType = srcChildItem["Type"].ToString();
                var dstItem = dst.OfType<IDictionary<string, object>>().FirstOrDefault(x => x.ContainsKey("Name") && x["Name"].ToString() == itemName);
                if (dstItem == null)
                {
                    // searchStartIndex keeps several new items in their source order ahead of the
                    // existing ones.
                    dst.Insert(searchStartIndex, srcChildItem);
                    searchStartIndex++;
                    continue;
                }

                var srcKeySelect = srcChildItem.ContainsKey("Default") ? "Default" : "Value";
                var dstKeySelect = dstItem.ContainsKey("Default") ? "Default" : "Value";
                // List and StructList values are merged by Common.MergeListData rather than
                // replaced.
                if (srcChildType == "StructList" || srcChildType == "List")
                {
                    Common.MergeListData(dstItem[dstKeySelect] as IList<object>, srcChildItem[srcKeySelect] as IList<object>);
                    continue;
                }

                // Nested struct values, held as lists of item dictionaries, are merged
                // recursively. Scalars are replaced outright.
                if (dstItem[dstKeySelect] is IList<object>)
                {
                    MergeData(dstItem[dstKeySelect] as IList<object>, srcChildItem[srcKeySelect] as IList<object>);
                }
                else
                {
                    dstItem[dstKeySelect] = srcChildItem[srcKeySelect];
                }
            }
        }

        /// <summary>
        /// Flattens leaf values by property name into retProperties. The first occurrence of a name
        /// wins, null values are included, and nested collections are walked depth-first.
        /// </summary>
        private void PropertiesDescendantsAndSelf(IPropertyCollectionCore properties, IDictionary<string, IPropertyValue> retProperties)
        {
            foreach (var prop in properties)
            {
                if (prop.Value is IPropertyValue || prop.Value == null)
                {
                    if (!retProperties.ContainsKey(prop.Name))
                    {
                        retProperties.Add(prop.Name, prop.Value);
                    }
                }
                if (prop.Value != null && prop.Value is IPropertyCollectionCore)
                {
                    PropertiesDescendantsAndSelf((IPropertyCollectionCore)prop.Value, retProperties);
                }
            }
        }

        /// <summary>
        /// Acts only when the target defines IsEthernetSupport. The flag becomes true when any
        /// supported port name, upper-cased with the invariant culture, contains
        /// TargetDefines.Ethernet.
        /// </summary>
        private void UpdateEthernetPort(ITarget target)
        {
            if (target.Properties.GetProperty(TargetDefines.IsEthernetSupport) != null)
            {
                var ethernetPort = target.TargetDeviceInfo.SupportedPorts.FirstOrDefault(x => x.ToUpper(CultureInfo.InvariantCulture).Contains(TargetDefines.Ethernet));
                target.Properties[TargetDefines.IsEthernetSupport] = (ethernetPort != null ? true : false);
            }
        }

        /// <summary>
        /// Does the defaults relocation first, then applies the same move to the live properties.
        /// Unlike the defaults version, it leaves the top-level entries in place. The top-level
        /// lookups are taken before UpdateDefaultNoOfCertificationAndCrl runs.
        /// </summary>
        private void UpdateNoOfCertificationAndCrl(ITarget target)
        {
            if (target != null && target.Properties != null)
            {
                var trustedCert = target.Properties.FirstOrDefault(x => x.Name == "TrustedCertificates");
                var issuerCert = target.Properties.FirstOrDefault(x => x.Name == "IssuersCertificates");
                UpdateDefaultNoOfCertificationAndCrl(target);
                if (trustedCert != null && issuerCert != null)
                {
                    // OPCSettings must be the concrete PropertyCollectionCore type; any other
                    // value type skips the move.
                    if (target.Properties["OPCSettings"] is PropertyCollectionCore opcSettings && opcSettings.Children != null)
                    {
                        var securityPolicies = opcSettings.Children.FirstOrDefault(x => x.Name == "SecurityPolicy");
                        if (securityPolicies != null && securityPolicies.Children != null)
                        {
                            var securityPolicy1TrustedCert = securityPolicies.Children.FirstOrDefault(x => x.Name == "TrustedCertificates");
                            var securityPolicy1IssuerCert = securityPolicies.Children.FirstOrDefault(x => x.Name == "IssuersCertificates");

                            if (securityPolicy1TrustedCert == null && securityPolicy1IssuerCert == null)
                            {
                                securityPolicies.Add(trustedCert);
                                securityPolicies.Add(issuerCert);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless both entries exist. Otherwise it builds properties from the
        /// definition and the named values and overlays them on baseProps, discarding the changed
        /// flag.
        /// </summary>
        private void UpdateProperty(IEnumerable<IProperty> baseProps, IScriptTable script, string definitionName, string valuesName)
        {
            if (!script.ContainsKey(definitionName) || !script.ContainsKey(valuesName))
            {
                return;
            }

            var specificTbl = script.Invoke(definitionName);
            var specificValues = script[valuesName];
            var specProps = _targetPropertyFactory.GetPropertiesData(specificTbl, specificValues);
            UpdatePropertyCore(baseProps, specProps);
        }

        /// <summary>
        /// For each property, recursively, looks up a validator named "Validate" plus the
        /// property's full name and registers it with Target and the short PropertyName as
        /// parameters. Called synchronously and again from a worker task by the public methods.
        /// </summary>
        private void UpdateValidationFunctions(ITarget target, IEnumerable<IProperty> properties)
        {
            foreach (var propertyObject in properties)
            {
                var parameterData = new Dictionary<string,object>();
                parameterData.Add("Target", target);
                parameterData.Add("PropertyName", propertyObject.Name);
                var validationFunctionName = "Validate" + propertyObject.GetFullName();
                var validationFunction = TargetValidator.GetValidationFunction(validationFunctionName);
                validationFunctionName = AddToValidator(target, propertyObject, parameterData, validationFunctionName, validationFunction);
                if (validationFunction == null)
                {
                    validationFunctionName = "Validate" + propertyObject.GetFullName();
                    validationFunction = TargetValidator.GetValidationFunction(validationFunctionName);
                    validationFunctionName = AddToValidator(target, propertyObject, parameterData, validationFunctionName, validationFunction);
                }

                if (propertyObject.Children != null && propertyObject.Children.Any())
                {
                    UpdateValidationFunctions(target, propertyObject.Children);
                }
            }
        }

        #region Private Fields

        /// <summary>
        /// Equality is ordinal on both parts. The constructor turns null into empty strings, but
        /// default(HmiModelKey) still holds nulls, and GetHashCode tolerates them.
        /// </summary>
        private struct HmiModelKey : IEquatable<HmiModelKey>
        {
            public HmiModelKey(string series, string baseboardId)
            {
                Series = series ?? string.Empty;
                BaseboardId = baseboardId ?? string.Empty;
            }

            public string BaseboardId { get; }

            public string Series { get; }

            public static bool operator !=(HmiModelKey x, HmiModelKey y) => !(x == y);

            public static bool operator ==(HmiModelKey x, HmiModelKey y) => x.Equals(y);

            public bool Equals(HmiModelKey other) => string.Equals(Series, other.Series, StringComparison.Ordinal)
                                                     && string.Equals(BaseboardId, other.BaseboardId, StringComparison.Ordinal);

            public override bool Equals(object obj)
            {
                if (!(obj is HmiModelKey))
                {
                    return false;
                }

                return Equals((HmiModelKey)obj);
            }

            /// <summary>
            /// An XOR of the two string hashes, so equal keys always give equal hashes.
            /// </summary>
            public override int GetHashCode() => (Series?.GetHashCode() ?? 0) ^ (BaseboardId?.GetHashCode() ?? 0);
        }

        private static readonly Regex endRegEx = new Regex("}\\s*end");

        private static readonly Regex returnRegEx = new Regex("return\\s*{");

        private const string CommonScripts = "CommonScripts";

        /// <summary>
        /// This text must match a resolution's DisplayValue for CreateTarget's lookup to find it.
        /// </summary>
        private const string DefaultTargetResolution = "1024 x 600";

        private const string EndPattern = "}\\s*end";
        private const string ReturnPattern = "return\\s*{";

        private const int PeltetroOrientation = 0;

        private const string PeltetroRuntimeModel = "ST-6500WAD";

        private const string PeltetroRuntimeSeries = "ST6000";
        private const string RuntimeModel = "HMIST6500";
        private const string RuntimeSeries = "HMIST6";
        /// <summary>
        /// Guards only the one-time build of _scriptDictionary.
        /// </summary>
        private readonly object _scriptLoadLock = new object();
        private IDeviceInfoInternal _deviceInfo;
        private IApplicationEnvService _envServcie;

        private IEventPublisher _eventPublisher;

        private IHiddenFeatureService _hiddenFeature;
        /// <summary>
        /// Written inside the build lock and read afterwards without locking.
        /// </summary>
        private IDictionary<HmiModelKey, ReadOnlyCollection<string>> ignoredProperties;
        private TargetFactory.ScriptDictionary _scriptDictionary;

        private IScriptAccessService _scriptService;

        private ITargetPropertyFactory _targetPropertyFactory;

        /// <summary>
        /// Maps each model key to its ConfigurationByTarget table, directory path and lazily
        /// prepared script. The indexer holds a lock on _scripts, so each key is prepared by only
        /// one thread at a time.
        /// </summary>
        private class ScriptDictionary
        {
            public ScriptDictionary(IScriptAccessService scriptAccessService, IApplicationEnvService applicationEnvService)
            {
                _scripts = new Dictionary<HmiModelKey, ScriptDictionary.ScriptFileMap>();
                _scriptAccessService = scriptAccessService;
                _applicationEnvService = applicationEnvService;
            }

            public ICollection<HmiModelKey> Keys => _scripts.Keys;

            /// <summary>
            /// Returns null for an unknown key, the cached script if one exists, and otherwise runs
            /// PrepareScript and stores the result.
            /// </summary>
            public IScriptTable this[HmiModelKey key]
            {
                get
                {
                    lock (_scripts)
                    {
                        if (!_scripts.TryGetValue(key, out var res))
                        {
                            return null;
                        }

                        if (res.Script != null)
                        {
                            return res.Script;
                        }

                        IScriptTable preparedScript = PrepareScript(_scriptAccessService, _applicationEnvService,
                            res.BaseTable, res.Path);
                        res.Script = preparedScript;
                        return preparedScript;
                    }
                }
            }

            /// <summary>
            /// Not locked. It is called only while the owning factory builds the dictionary, before
            /// the instance is published.
            /// </summary>
            public void Add(HmiModelKey key, IScriptTable baseTable, string fullPath)
            {
                _scripts[key] = new ScriptFileMap
                {
                    Path = fullPath,
                    BaseTable = baseTable
                };
            }

            public bool ContainsKey(HmiModelKey key) => _scripts.ContainsKey(key);

            /// <summary>
            /// A mutable holder whose Script member starts null and is filled by the indexer.
            /// </summary>
            private class ScriptFileMap
            {
                public IScriptTable BaseTable { get; set; }

                public string Path { get; set; }

                public IScriptTable Script { get; set; }
            }

            private readonly IApplicationEnvService _applicationEnvService;

            private readonly IScriptAccessService _scriptAccessService;

            private readonly Dictionary<HmiModelKey, TargetFactory.ScriptDictionary.ScriptFileMap> _scripts;
        }

        #endregion Private Fields
    }
}
