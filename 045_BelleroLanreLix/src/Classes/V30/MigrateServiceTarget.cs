/*
 * Migrates target-level settings from an older project XML into the domain model's target object.
 * Migrate first builds device info from the series and model names, then walks the Property
 * elements under the target node recursively. Leaves whose built XPath matches an entry in the
 * static mapping table are converted and written to the property at that entry's PropertyPath. It
 * then adjusts the theme, color set and start screen. MigrateBindings is a separate pass that
 * attaches migrated data bindings to the same mapped properties and marks the target service
 * dirty. Both passes read the XML navigator of the target service reader resolved in the
 * constructor.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.LanreLix.Classes.V30.Model;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30
{
    /// <summary>
    /// Holds no per-run state of its own; every result is written into the target object reached
    /// through the domain layer's project service.
    /// </summary>
    internal class MigrateServiceTarget : IMigrateServiceTarget
    {
        /// <summary>
        /// Destination model; all writes go to ProjectService.TargetService and its Target.
        /// </summary>
        private readonly IDomainLayer _domainLayer;

        /// <summary>
        /// Resolves the project, target and graphical readers; Migrate and the preference helpers
        /// resolve them again on each call instead of using the cached field.
        /// </summary>
        private readonly IServiceLocator _serviceLocator;

        /// <summary>
        /// Resolved once in the constructor; its ServiceXmlNavigator supplies the source XML that
        /// MigrateProperties and MigrateBindings query.
        /// </summary>
        private readonly ITargetServiceReader _targetServiceReader;

        public static readonly List<Mapping> TargetPropertyMappings = new List<Mapping>
        {
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Date']", PropertyPath = "DateAndTime\\Date", FromType = "Date", DefaultValue = "01/01/1970" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='DateTime']", PropertyPath = "DateAndTime\\DateTime", FromType = "DateTime", DefaultValue = "01/01/1970 12:00:00" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Time']", PropertyPath = "DateAndTime\\Time", FromType = "TIME_OF_DAY", DefaultValue = "0.0" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Day']", PropertyPath = "DateAndTime\\Day", FromType = "Integer", DefaultValue = "1" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='DayOfTheWeek']", PropertyPath = "DateAndTime\\DayOfTheWeek", FromType = "Integer", DefaultValue = "0" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Hour']", PropertyPath = "DateAndTime\\Hour", FromType = "Integer", DefaultValue = "12" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Minute']", PropertyPath = "DateAndTime\\Minute", FromType = "Integer", DefaultValue = "0" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Month']", PropertyPath = "DateAndTime\\Month", FromType = "Integer", DefaultValue = "1" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Second']", PropertyPath = "DateAndTime\\Second", FromType = "Integer", DefaultValue = "0" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TimeZone']", PropertyPath = "DateAndTime\\TimeZone", FromType = "String", DefaultValue = "00:00" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Year']", PropertyPath = "DateAndTime\\Year", FromType = "Integer", DefaultValue = "1970" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TimeAdjustment']/DateTimeAdjustment/Property[@ID='AddDay']", PropertyPath = "DateAndTime\\TimeAdjustment\\AddDay", FromType = "Integer", DefaultValue = "1" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TimeAdjustment']/DateTimeAdjustment/Property[@ID='AddMonth']", PropertyPath = "DateAndTime\\TimeAdjustment\\AddMonth", FromType = "Integer", DefaultValue = "1" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TimeAdjustment']/DateTimeAdjustment/Property[@ID='AddTime']", PropertyPath = "DateAndTime\\TimeAdjustment\\AddTime", FromType = "String", DefaultValue = "12:00" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TimeAdjustment']/DateTimeAdjustment/Property[@ID='SubtractDay']", PropertyPath = "DateAndTime\\TimeAdjustment\\SubtractDay", FromType = "Integer", DefaultValue = "1" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TimeAdjustment']/DateTimeAdjustment/Property[@ID='SubtractMonth']", PropertyPath = "DateAndTime\\TimeAdjustment\\SubtractMonth", FromType = "Integer", DefaultValue = "1" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TimeAdjustment']/DateTimeAdjustment/Property[@ID='SubtractTime']", PropertyPath = "DateAndTime\\TimeAdjustment\\SubtractTime", FromType = "String", DefaultValue = "12:00" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TimeAdjustment']/DateTimeAdjustment/Property[@ID='TimeAmount']", PropertyPath = "DateAndTime\\TimeAdjustment\\TimeAmount", FromType = "Integer", DefaultValue = "0" },

            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Gateway']", PropertyPath = "Ethernet\\Ethernet\\IPV4Address_Gateway", FromType = "String", DefaultValue = "" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='UserLanguageID']", PropertyPath = "Preferences\\LanguageID", FromType = "Integer", DefaultValue = "-1" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SubnetMask']", PropertyPath = "Ethernet\\Ethernet\\IPV4Address_SubnetMask", FromType = "String", DefaultValue = "" },

            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='DataFormat']", PropertyPath = "OPCSettings\\DataFormat", FromType = "String", DefaultValue = "UA Binary" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='EnableOPCSetting']", PropertyPath = "OPCSettings\\EnableOPCSetting", FromType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='PortNumber']", PropertyPath = "OPCSettings\\PortNumber", FromType = "Integer", DefaultValue = "48010" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TransportProtocol']", PropertyPath = "OPCSettings\\TransportProtocol", FromType = "String", DefaultValue = "UA TCP" },

            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Brightness']", PropertyPath = "Preferences\\Brightness", FromType = "Integer", DefaultValue = "0" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='CurrentNavigationID']", PropertyPath = "Preferences\\ScreenID", FromType = "Integer", DefaultValue = "" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='CurrentColorSet']", PropertyPath = "Preferences\\ColorSetID", FromType = "Integer", DefaultValue = "null" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='IMEUsage']", PropertyPath = "IMEUsedProject\\Japanese", FromType = "String", ToType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='GestureSwitchesVisible']", PropertyPath = "Preferences\\EnableGestureSwitches", FromType = "Boolean", DefaultValue = "True" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='EnableDebugMode']", PropertyPath = "Preferences\\EnableDebugMode", FromType = "Boolean", DefaultValue = "True" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TouchBuzzer']", PropertyPath = "Preferences\\EnableTouchBuzzer", FromType = "Boolean", DefaultValue = "True" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='InitialScreenID']", PropertyPath = "Preferences\\InitialScreenID", FromType = "Integer", DefaultValue = "2" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='ModelName']", PropertyPath = "Preferences\\ModelName", FromType = "String", DefaultValue = "" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Name']", PropertyPath = "Name", FromType = "String", DefaultValue = "" },

            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='HasTargetSecurity']", PropertyPath = "SecuritySettings\\Enable", FromType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='AutoLogoutTime']", PropertyPath = "SecuritySettings\\AutoLogoutTime", FromType = "Integer", DefaultValue = "5" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='LogoutNavigationID']", PropertyPath = "SecuritySettings\\AutoLogoutNavigationID", FromType = "Integer", DefaultValue = "0" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='EnableAutoLogout']", PropertyPath = "SecuritySettings\\EnableAutoLogout", FromType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='EnablePasswordExpiration']", PropertyPath = "SecuritySettings\\EnablePasswordExpiration", FromType = "Boolean", DefaultValue = "False " },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='EnableUserLock']", PropertyPath = "SecuritySettings\\EnableLockout", FromType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='NumberOfFail']", PropertyPath = "SecuritySettings\\LockoutNumber", FromType = "Int", DefaultValue = "5" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='LockedTime']", PropertyPath = "SecuritySettings\\UnlockTime", FromType = "Int", DefaultValue = "5" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='GroupName']", PropertyPath = "SecuritySettings\\CurrentUserGroupName", FromType = "String", DefaultValue =  "" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='LockStatus']", PropertyPath = "SecuritySettings\\LockStatus", FromType = "Boolean", DefaultValue = "" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='PasswordExpirationDays']", PropertyPath = "SecuritySettings\\PasswordExpirationPeriod", FromType = "Integer", DefaultValue = " 90" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='EnablePasswordManagement']", PropertyPath = "SecuritySettings\\PasswordManagement", FromType = "Bool", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='Password']/Password/Property[@ID='PasswordStrength']/PasswordStrength/Property[@ID='EnableComparePrevious']", PropertyPath = "SecuritySettings\\PasswordManagement\\PasswordStrength\\EnableComparePrevious", FromType = "Boolean", DefaultValue = "True" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='Password']/Password/Property[@ID='PasswordStrength']/PasswordStrength/Property[@ID='IsComplexPassword']", PropertyPath = "SecuritySettings\\PasswordComplexity", FromType = "Boolean", DefaultValue = "True" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='Password']/Password/Property[@ID='PasswordStrength']/PasswordStrength/Property[@ID='PasswordLength']", PropertyPath = "SecuritySettings\\PasswordManagement\\PasswordStrength\\PasswordLength", FromType = "Integer", DefaultValue = "6" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecuritySettings']/SecuritySettings/Property[@ID='UnlockLevel']", PropertyPath = "SecuritySettings\\UnlockLevel", FromType = "Integer", DefaultValue = "5" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='UserAvailableDay']", PropertyPath = "SecuritySettings\\CurrentUserAvailableDay", FromType = "Integer", DefaultValue = "" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='UserName']", PropertyPath = "SecuritySettings\\CurrentUserName", FromType = "String", DefaultValue = "" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SecurityLevel']", PropertyPath = "SecuritySettings\\CurrentSecurityLevel", FromType = "Integer", DefaultValue = "0" },

            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Download']", PropertyPath = "Transfer\\Type", FromType = "Enum", DefaultValue = "0" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TransferSettings']/TransferSettings/Property[@ID='DownloadSecurityLevel']", PropertyPath = "Transfer\\SecurityLevel", FromType = "Integer", DefaultValue = "0" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TransferSettings']/TransferSettings/Property[@ID='DownloadSecurity']", PropertyPath = "Transfer\\SecuritySetting", FromType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='DownloadPath']", PropertyPath = "Path", FromType = "String", DefaultValue = "" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='IPAddress']", PropertyPath = "Transfer\\IPAddress", FromType = "String", DefaultValue = "127.0.0.1" },

            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SplashScreen']/SplashScreen/Property[@ID='Enable']", PropertyPath = "BootScreen", FromType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SplashScreen']/SplashScreen/Property[@ID='ShowProgressBar']", PropertyPath = "ProgressBar", FromType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SplashScreen']/SplashScreen/Property[@ID='ImageID']", PropertyPath = "StartScreenFilePath", FromType = "Image", DefaultValue = "" },

            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SystemKeypad']/SystemKeypad/Property[@ID='Status']", PropertyPath = "Preferences\\SystemKeypad\\Status", FromType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SDCard']/SDCard/Property[@ID='Status']", PropertyPath = "Preferences\\SDCard\\Status", FromType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='USBStorage']/USBStorage/Property[@ID='Status']", PropertyPath = "Preferences\\USBStorage\\Status", FromType = "Boolean", DefaultValue = "False" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='BacklightOff']", PropertyPath = "Preferences\\BacklightOff", FromType = "Boolean", DefaultValue = "False" },

            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='RecipeFileFormat']", PropertyPath = "Export\\FileFormat", FromType = "String", ToType = "Enum", DefaultValue = "0", ValueMapper = new Dictionary<object, object> { { "TXT", 0 }, { "CSV", 1 } } },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='RecipeDelimiter']", PropertyPath = "Export\\Delimiter", FromType = "String", ToType = "Enum", DefaultValue = "0", ValueMapper = new Dictionary<object, object> { { "Tab", 0 }, { "Period", 1 }, { "Comma", 2 } } },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='DateFormat']", PropertyPath = "Export\\DateFormat", FromType = "String", DefaultValue = "" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='TimeFormat']", PropertyPath = "Export\\TimeFormat", FromType = "String", DefaultValue = "" },

            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SelectedBootingMode']", PropertyPath = "WindowSettings\\BootingMode", FromType = "String", ToType = "Enum", DefaultValue = "0", ValueMapper = new Dictionary<object, object> { { "WindowMode", 0 }, { "FullScreen", 1 } } },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Width']", PropertyPath = "WindowSettings\\WindowWidth", FromType = "Int", DefaultValue =  "1024" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Height']", PropertyPath = "WindowSettings\\WindowHeight", FromType = "Int", DefaultValue = "768" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='SelectedPosition']", PropertyPath = "WindowSettings\\DisplayPosition", FromType = "String", ToType = "Enum", DefaultValue = "0", ValueMapper = new Dictionary<object, object> { { "Center", 0 }, { "LeftTop", 1 }, { "PreviousPosition", 2 }, { "Custom", 3 } } },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='XPos']", PropertyPath = "WindowSettings\\Xposition", FromType = "Int", DefaultValue = "0" },
            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='YPos']", PropertyPath = "WindowSettings\\Yposition", FromType = "Int", DefaultValue = "0" },

            new Mapping { XPath = "/SoImagine/Targets/Target/Property[@ID='Resolution']", PropertyPath = "TargetInfo\\Resolution", FromType = "String", DefaultValue = "1920 x 1080"},
        };

        /// <summary>
        /// The target service reader must already be registered with the locator, because it is
        /// resolved here.
        /// </summary>
        public MigrateServiceTarget(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            _domainLayer = domainLayer;

            _serviceLocator = serviceLocator;

            // Cached for both passes; the XML it exposes is queried with absolute paths.
            _targetServiceReader = _serviceLocator.Resolve<ITargetServiceReader>();
        }

        /// <summary>
        /// Order matters. SetTargetDeviceInfo installs the device info whose Resolutions list the
        /// Resolution branch of MigrateProperties searches. SetPreferences runs last, so it can
        /// replace values the mapping pass wrote, such as ColorSetID or a ScreenID of 0.
        /// </summary>
        public void Migrate()
        {
            // Reports progress 15 with a status message before any migration work starts.
            Helper.ReportProgress(15, "Migrating Target properties...");

            // The target name comes from the project reader, while series and model come from the
            // target reader. A Name property in the XML is mapped later and can overwrite the name
            // set here.
            SetTargetDeviceInfo(_serviceLocator.Resolve<IProjectServiceReader>().TargetName, _serviceLocator.Resolve<ITargetServiceReader>().GetSeriesName(), _serviceLocator.Resolve<ITargetServiceReader>().GetModelName());

            // Starts the walk at the target element itself; this root must be the prefix of every
            // mapping XPath for lookups to match.
            MigrateProperties("/SoImagine/Targets/Target");

            // Needs the Preferences collection to be populated, so it runs after the mapping pass.
            SetPreferences();
        }

        /// <summary>
        /// Examines only top-level properties that carry a Binding child; only those whose XPath is
        /// in the mapping table receive a binding.
        /// </summary>
        public void MigrateBindings()
        {
            Helper.ReportProgress(87, "Migrating target bindings...");

            // The [Binding] predicate keeps Property elements that have a Binding child element.
            XPathNodeIterator condition = _targetServiceReader.ServiceXmlNavigator.Select("/SoImagine/Targets/Target/Property[Binding]");

            foreach (XPathNavigator node in condition)
            {
                string attr = node.GetAttribute("ID", string.Empty);
                // Rebuilds the XPath form used in the mapping table so the lookup below can match;
                // ID "Brightness" gives "/SoImagine/Targets/Target/Property[@ID='Brightness']".
                string targetXmlPath = $"/SoImagine/Targets/Target/Property[@ID='{attr}']";

                // The GetStringValueFromProperty helper resolves the path with braced segments;
                // the ObjectType it returns decides whether the binding is migrated in this pass.
                string bindingObject = node.GetStringValueFromProperty("Binding/{Source}/PropertyBinding/{ObjectType}");
                // Skips bindings to graphical objects and bindings without an object type.
                if (bindingObject == "GraphicalObject" || string.IsNullOrEmpty(bindingObject))
                {
                    continue;
                }

                // Builds the new binding from the source XML at that path. A null result leaves
                // the property's current value in place.
                IBinding migrateBinding = _targetServiceReader.ServiceXmlNavigator.MigratePropertyBinding(targetXmlPath);
                if (migrateBinding == null)
                {
                    continue;
                }

                // A bound property without a table entry has no destination path, so it is
                // skipped.
                Mapping mapping = TargetPropertyMappings.FirstOrDefault(x => x.XPath == targetXmlPath);
                if (mapping == null)
                {
                    continue;
                }

                // GetPropertyFromPath resolves the backslash-separated PropertyPath, such as
                // "Preferences\Brightness", against the target's property tree.
                IProperty property = _domainLayer.ProjectService.TargetService.Target.GetPropertyFromPath(mapping.PropertyPath);
                // The binding object itself becomes the property's value, so the IBinding instance
                // must also implement IPropertyValue; otherwise the cast throws
                // InvalidCastException.
                property.Value = (IPropertyValue)migrateBinding;
                // Called only after the binding is stored as the property's value.
                migrateBinding.Synchronize();
            }

            // Set after the loop however many bindings were applied, including none.
            _domainLayer.ProjectService.TargetService.IsDirty = true;
        }

        /// <summary>
        /// Walks each Property child of xmlPath. A node with child elements is descended into, and
        /// a leaf with a mapping is converted and written. The mapping is looked up before the
        /// child check, so a mapped property with child elements is descended into rather than
        /// written. A property holding a Binding element also counts as having children and takes
        /// the recursive branch.
        /// </summary>
        private void MigrateProperties(string xmlPath)
        {
            // xmlPath is absolute, so each level's query runs against the whole document and
            // returns only the Property elements at that level.
            XPathNodeIterator navigators = _targetServiceReader.ServiceXmlNavigator.Select($"{xmlPath}/Property");
            foreach (XPathNavigator node in navigators)
            {
                string attr = node.GetAttribute("ID", string.Empty);
                // Same form as the table's XPath strings; on recursion the prefix already includes
                // the parent's wrapper element.
                string targetXmlPath = $"{xmlPath}/Property[@ID='{attr}']";

                Mapping mapping = TargetPropertyMappings.FirstOrDefault(x => x.XPath == targetXmlPath);
                // count(*) counts child elements only, so a node with just text is a leaf. XPath
                // returns the count as a double, hence the cast.
                if ((double)node.Evaluate("count(*)") > 0)
                {
                    // Nested settings sit inside an element named after the parent ID. For
                    // example, Property[@ID='SplashScreen'] contains a SplashScreen element, whose
                    // Property children are walked next.
                    targetXmlPath = $"{targetXmlPath}/{attr}";
                    MigrateProperties(targetXmlPath);
                }
                else if (mapping != null)
                {
                    object outValue;

                    IProperty property = _domainLayer.ProjectService.TargetService.Target.GetPropertyFromPath(mapping.PropertyPath);
                    // Skips target properties the model does not expose. The language ID is never
                    // taken from the source, even though it has a mapping.
                    if (property == null || mapping.PropertyPath.Equals("Preferences\\LanguageID"))
                    {
                        continue;
                    }

                    // Starts as the node's concatenated text. Each branch below either replaces it
                    // or leaves the raw text for the generic conversion at the end.
                    outValue = node.Value;

                    // Convert from one type to another type
                    if (!string.IsNullOrEmpty(mapping.ToType) && mapping.ToType != mapping.FromType)
                    {
                        // If it is Boolean Type
                        if (mapping.ToType == "Boolean")
                        {
                            // Only the exact text "IME Japanese" yields true; any other text,
                            // including empty, gives false.
                            outValue = node.Value == "IME Japanese";
                        }
                        else if (mapping.ToType == "Enum")
                        {
                            // Keys are strings such as "CSV", so the value "CSV" becomes 1 for
                            // Export\FileFormat. Text with no key in the mapper passes through
                            // unchanged as a string.
                            if (mapping.ValueMapper.ContainsKey(outValue))
                            {
                                outValue = mapping.ValueMapper[outValue];
                            }
                        }
                    }
                    else if (mapping.FromType == "Date" || mapping.FromType == "Time" || mapping.FromType == "DateTime")
                    {
                        DateTime dateTime;
                        // DateTime.TryParse uses the current culture. On success the value becomes
                        // Unix time through UnixTime.ToUnixTime; on failure the raw text is passed
                        // on unchanged.
                        if (DateTime.TryParse(node.Value, out dateTime))
                        {
                            outValue = UnixTime.ToUnixTime(dateTime);
                        }
                    }
                    else if (mapping.FromType == "TIME_OF_DAY")
                    {
                        double doubleVal;

                        // Text such as "0.0" becomes the double 0. Text that does not parse under
                        // the current culture stays a string.
                        if (double.TryParse(outValue.ToString(), out doubleVal))
                        {
                            outValue = doubleVal;
                        }
                    }
                    else if (mapping.FromType == "Image")
                    {
                        // Only the boot screen image is resolved here. When the image dictionary
                        // is null, the raw text falls through to the generic assignment below.
                        if (mapping.PropertyPath == "StartScreenFilePath")
                        {
                            // Builds a dictionary for the image from the source value and the
                            // property path; the property receives the value of the property
                            // PropertyHelper creates from it.
                            IDictionary<string, object> dictionary = Utility.GetImageDictionary(outValue.ToString(), mapping.PropertyPath);

                            if (dictionary != null)
                            {
                                property.Value = PropertyHelper.GetProperty(dictionary).Value;
                                property.IsDefault = false;
                                continue;
                            }
                        }
                    }
                    else if (mapping.PropertyPath == "TargetInfo\\Resolution")
                    {
                        // An empty value leaves the resolution chosen by SetTargetDeviceInfo in
                        // place.
                        if (!string.IsNullOrEmpty(outValue?.ToString()))
                        {
                            // Matching ignores case and spaces: source "1920X1080" matches display
                            // value "1920 x 1080", because both reduce to "1920x1080". The search
                            // uses the TargetDeviceInfo installed earlier in Migrate.
                            ITargetResolution matched = _domainLayer.ProjectService.TargetService.Target.TargetDeviceInfo.Resolutions.FirstOrDefault(x => x.DisplayValue.ToLower().Replace(" ", string.Empty) == outValue?.ToString().ToLower().Replace(" ", string.Empty));
                            if (matched != null)
                            {
                                _domainLayer.ProjectService.TargetService.Target.TargetDeviceInfo.Resolution = matched;

                                // Finds the Resolution entry by name in the TargetInfo collection
                                // and stores the matched display value, not the source text.
                                IProperty prop = ((PropertyCollectionCore)_domainLayer.ProjectService.TargetService.Target.Properties["TargetInfo"]).FirstOrDefault(x => x.Name == "Resolution");
                                if (prop != null)
                                {
                                    prop.Value = new StringValue(matched.DisplayValue);
                                    prop.IsDefault = false;
                                }
                            }
                        }

                        // Resolution never reaches the generic conversion, whether or not a match
                        // was found.
                        continue;
                    }

                    // Convert from old value to new value
                    EnumValue existingEnumItems = property as EnumValue;
                    // existingEnumItems is non-null only when the property object is an EnumValue.
                    // Its items, or null, go with the property's type to
                    // PropertyHelper.GetPropertyValue to build the new value.
                    property.Value = PropertyHelper.GetPropertyValue(outValue, property.Type, existingEnumItems?.EnumItems, false);

                    // Flags the value as set rather than default.
                    property.IsDefault = false;
                }
            }
        }

        /// <summary>
        /// Reads CurrentColorSet straight from the XML and writes it into Preferences ColorSetID,
        /// overwriting the value the mapping pass produced. A missing node gives null, which is
        /// stored as is.
        /// </summary>
        private void SetCurrentColorSetId()
        {
            // The null-conditional yields null when the node is absent; ValueAsInt throws
            // FormatException if the node's text is not an integer.
            int? currentColorSetId = _serviceLocator.Resolve<ITargetServiceReader>().ServiceXmlNavigator.SelectSingleNode("/SoImagine/Targets/Target/Property[@ID='CurrentColorSet']")?.ValueAsInt;

            ((PropertyCollectionCore)_domainLayer.ProjectService.TargetService.Target.Properties["Preferences"])["ColorSetID"] = currentColorSetId;

            // Utility.ColorSet and the manager's selected ID are updated only when an ID was
            // found.
            if (currentColorSetId != null)
            {
                // Looks up the color set object for the migrated ID in the target service's color
                // set manager.
                Utility.ColorSet = _domainLayer.ProjectService.TargetService.ColorSetManager.GetColorSet((int)currentColorSetId);
                _domainLayer.ProjectService.TargetService.ColorSetManager.SelectedColorSetId = (int)currentColorSetId;
            }
        }

        /// <summary>
        /// A ScreenID of 0 becomes 1; any other value is kept.
        /// </summary>
        private void SetCurrentNavigationId()
        {
            IPropertyCollectionCore propertyCollectionCore = _domainLayer.ProjectService.TargetService.Target.Properties["Preferences"] as IPropertyCollectionCore;

            // The cast to int requires the stored ScreenID to be a boxed int.
            if (propertyCollectionCore != null && (int)propertyCollectionCore["ScreenID"] == 0)
            {
                propertyCollectionCore["ScreenID"] = 1;
            }
        }

        /// <summary>
        /// Runs the three preference steps only when Preferences is a property collection, in the
        /// order theme, color set, navigation.
        /// </summary>
        private void SetPreferences()
        {
            // The type test guards the casts to PropertyCollectionCore and IPropertyCollectionCore
            // inside the helpers.
            if (_domainLayer.ProjectService.TargetService.Target.Properties["Preferences"] is IPropertyCollectionCore)
            {
                SetThemeName();
                SetCurrentColorSetId();
                SetCurrentNavigationId();
            }
        }

        /// <summary>
        /// Looks up device info for the series and model and picks the resolution matching the
        /// device's width and height. It copies resolution, series and model into the TargetInfo
        /// collection, then installs the device info on the target.
        /// </summary>
        private void SetTargetDeviceInfo(string targetName, string seriesName, string modelName)
        {
            ITargetDeviceInfo targetAndRuntimeInfo = _domainLayer.DeviceInfo.GetTargetDeviceInfo(seriesName, modelName);
            // FirstOrDefault returns null when no resolution has exactly the device's Width and
            // Height. A device 1024 wide and 768 high needs an entry with ResolutionX 1024 and
            // ResolutionY 768.
            targetAndRuntimeInfo.Resolution = targetAndRuntimeInfo.Resolutions.FirstOrDefault(x => x.ResolutionX == targetAndRuntimeInfo.Width && x.ResolutionY == targetAndRuntimeInfo.Height);

            // An empty or null target name leaves the existing Name untouched.
            if (!string.IsNullOrEmpty(targetName))
            {
                _domainLayer.ProjectService.TargetService.Target.Properties["Name"] = targetName;
            }

            // Each TargetInfo entry is looked up by name and written only if present.
            IProperty prop = ((PropertyCollectionCore)_domainLayer.ProjectService.TargetService.Target.Properties["TargetInfo"]).FirstOrDefault(x => x.Name == "Resolution");
            if (prop != null)
            {
                prop.Value = new StringValue(targetAndRuntimeInfo.Resolution.DisplayValue);
                prop.IsDefault = false;
            }

            // Series and model are stored as string values exactly as passed in.
            prop = ((PropertyCollectionCore)_domainLayer.ProjectService.TargetService.Target.Properties["TargetInfo"]).FirstOrDefault(x => x.Name == "RuntimeSeries");
            if (prop != null)
            {
                prop.Value = new StringValue(seriesName);
                prop.IsDefault = false;
            }

            prop = ((PropertyCollectionCore)_domainLayer.ProjectService.TargetService.Target.Properties["TargetInfo"]).FirstOrDefault(x => x.Name == "RuntimeModel");
            if (prop != null)
            {
                prop.Value = new StringValue(modelName);
                prop.IsDefault = false;
            }

            // Assigned last, after the TargetInfo entries above are filled from the same object.
            _domainLayer.ProjectService.TargetService.Target.TargetDeviceInfo = targetAndRuntimeInfo;
        }

        /// <summary>
        /// Maps the graphical reader's theme name to one of two themes: "Theme-Studio" becomes
        /// "Studio"; anything else, including null, becomes "Flat".
        /// </summary>
        private void SetThemeName()
        {
            string originalTheme = _serviceLocator.Resolve<IGraphicalServiceReader>().Theme;
            // The comparison is exact and case-sensitive, so "theme-studio" also maps to "Flat".
            string themeName = originalTheme == "Theme-Studio" ? "Studio" : "Flat";

            // The name is written into the existing ThemeName value's Data rather than by
            // replacing the value object.
            IProperty prop = ((PropertyCollectionCore)_domainLayer.ProjectService.TargetService.Target.Properties["Preferences"]).FirstOrDefault(x => x.Name == "ThemeName");
            prop.IsDefault = false;
            ((IValueContainer)prop.Value).Data = themeName;

            // The selected theme changes only if the theme manager has a theme with exactly that
            // name. Otherwise the earlier selection stays, while ThemeName still holds the new
            // name.
            ITheme theme = _domainLayer.ProjectService.TargetService.ThemeManager.Themes.FirstOrDefault(x => x.Name == themeName);
            if (theme != null)
            {
                _domainLayer.ProjectService.TargetService.ThemeManager.SelectedTheme = theme;
            }
        }
    }
}
