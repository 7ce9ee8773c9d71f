/*
 * Gathers shared string constants for names, keys, file names and paths. Most values equal their
 * member names, but a number differ in spelling, spacing or case, so code matching on them must
 * use the value, not the name. Settings names come in two forms, dotted ones such as
 * Transfer.SecurityLevel and semicolon-separated ones such as Transfer;SecurityLevel, and the two
 * forms never compare equal. The constants are compiled into their callers, so an edit reaches
 * them only on rebuild.
 */
namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Used to store constants locally to avoid creating references to other assemblies
    /// </summary>
    public static class CommonStrings
    {
        public const string Alarm = "Alarm";

        public const string AlarmCount = "AlarmCount";

        public const string AlarmGroup = "AlarmGroup";

        public const string AlarmGroupCount = "AlarmGroupCount";

        public const string AllAlarm = "AllAlarm";

        /// <summary>
        /// With a space, unlike AllAlarm just above; the two are different strings.
        /// </summary>
        public const string AllAlarms = "All Alarms";

        public const string AllDataLogging = "AllDataLogging";

        public const string Array = "Array";

        /// <summary>
        /// The value Block Script does not match the member name Blockly.
        /// </summary>
        public const string Blockly = "Block Script";

        public const string Bool = "Bool";

        public const string CanSupportConverterInSelector = "CanSupportConverterInSelector";

        public const string Choice = "Choice";

        public const string Choices = "Choices";

        public const string ComboBoxSelectedItem = "ComboBoxSelectedItem";

        public const string Condition = "Condition";

        public const string Constant = "Constant";

        public const string Content = "Content";

        public const string Contents = "Contents";

        /// <summary>
        /// The value is ContentCount, singular, while the member is ContentsCount.
        /// </summary>
        public const string ContentsCount = "ContentCount";

        public const string Converter = "Converter";

        public const string ConverterCount = "ConverterCount";

        public const string ConverterRangeEnum = "ConverterRangeEnum";

        public const string Count = "Count";

        public const string CurrentScreen = "CurrentScreen";

        public const string CurrentValue = "CurrentValue";

        public const string Data = "Data";

        public const string DataDriveInRuntime = "DataDriveInRuntime";

        /// <summary>
        /// A relative path with backslash separators that ends in a separator, so a file name can
        /// be appended to it directly.
        /// </summary>
        public const string DeviceXmlDirectory = @"BelleroData\IOManager\Drivers\";

        public const string Dispose = "Dispose";

        /// <summary>
        /// Begins with a dot so it can be appended to a name to form a member path, e.g. Name
        /// followed by .Value gives Name.Value.
        /// </summary>
        public const string DotValue = ".Value";

        public const string Driver = "Driver";

        public const string DriverInternalName = "DriverInternalName";

        public const string DriversCount = "DriversCount";

        public const string DriverService = "DriverService";

        public const string DriversTotalCount = "DriversTotalCount";

        public const string ElementName = "ElementName";

        /// <summary>
        /// Bracketed text, not the empty string, so string.IsNullOrEmpty returns false for it.
        /// </summary>
        public const string Empty = "[Empty]";

        /// <summary>
        /// Dotted form of the hardware configuration setting; SecuritySettingHardwareConfig further
        /// down holds the same pair joined by a semicolon.
        /// </summary>
        public const string EnableHardwareConfiguration = "Preferences.EnableHardwareConfiguration";

        public const string Enum = "Enum";

        public const string Equipment = "Equipment";

        public const string EquipmentsCount = "EquipmentsCount";

        public const string EquipmentsTotalCount = "EquipmentsTotalCount";

        public const string Error_Max_UserGroup = "ERROR_MAX_USERGROUPCOUNT";

        /// <summary>
        /// These error keys share the ERROR_MESSAGE_ prefix, without the BUILD_ part used by
        /// BlockValidationMessage.
        /// </summary>
        public const string ErrorMessageConverterUndefined = "ERROR_MESSAGE_CONVERTER_UNDEFINED";

        public const string ErrorMessageMismatch = "ERROR_MESSAGE_TYPE_MISMATCH";

        public const string ErrorMessageOperatorNotSupported =
            "ERROR_MESSAGE_UNDEFINED_OPERATOR_NOT_SUPPORTED";

        public const string ErrorMessageParameterCountMismatch =
            "ERROR_MESSAGE_PARAMETER_COUNT_MISMATCH_IN_EXPRESSION";

        public const string ErrorMessageUndefined = "ERROR_MESSAGE_UNDEFINED";

        /// <summary>
        /// The Ethernet1 and Ethernet2 groups use the same five suffixes, so each setting of the
        /// second port differs from the first only by its prefix.
        /// </summary>
        public const string Ethernet1DnsIpv4Address = "Ethernet1.DNSIPv4Address";

        public const string Ethernet1DownloadEthernetSettings = "Ethernet1.DownloadEthernetSettings";

        public const string Ethernet1Ipv4Address = "Ethernet1.IPv4Address";

        public const string Ethernet1Ipv4DefaultGateway = "Ethernet1.IPv4DefaultGateway";

        public const string Ethernet1Ipv4SubnetMask = "Ethernet1.IPv4SubnetMask";

        public const string Ethernet2DnsIpv4Address = "Ethernet2.DNSIPv4Address";

        public const string Ethernet2DownloadEthernetSettings = "Ethernet2.DownloadEthernetSettings";

        public const string Ethernet2Ipv4Address = "Ethernet2.IPv4Address";

        public const string Ethernet2Ipv4DefaultGateway = "Ethernet2.IPv4DefaultGateway";

        public const string Ethernet2Ipv4SubnetMask = "Ethernet2.IPv4SubnetMask";

        public const string FileManager = "FileManager";

        public const string FullName = "FullName";

        public const string FullReplace = "FullReplace";

        public const string GetSimulationValidationProperties = "GetSimulationValidationProperties";

        /// <summary>
        /// The value ends in upper-case ID, unlike the member name GroupId.
        /// </summary>
        public const string GroupId = "GroupID";

        public const string HardwareConfigurationSecurityLevel = "Preferences.HardwareConfigurationSecurityLevel";

        public const string InitialScreenID = "InitialScreenID";

        public const string Int = "Int";

        public const string IOManager = "IOManager";

        public const string IsBlockTrend = "IsBlockTrend";

        public const string IsGenerate = "IsGenerate";

        public const string IsPropertyGenerate = "IsPropertyGenerate";

        public const string IsShowDefaultColumns = "IsShowDefaultColumns";

        /// <summary>
        /// The Active and Historical names extend this base name with a suffix.
        /// </summary>
        public const string IsShowDefaultColumnsActive = "IsShowDefaultColumnsActive";

        public const string IsShowDefaultColumnsHistorical = "IsShowDefaultColumnsHistorical";

        public const string IsSimulation = "IsSimulation";

        public const string IsSimulationValidation = "IsSimulationValidation";

        public const string IssuersCertificates = "IssuersCertificates";

        /// <summary>
        /// Only a folder name with no separators; IssuersCertificates above is a different string.
        /// </summary>
        public const string IssuersCertificatesFolder = "Issuers";

        public const string IsTextBoxTextProperty = "IsTextBoxTextProperty";

        public const string IsTrendGraphVariableProperty = "IsTrendGraphVariableProperty";

        public const string IsUnaryMinus = "IsUnaryMinus";

        public const string Items = "Items";

        public const string Kanpai = "Kanpai";

        public const string Language = "Language";

        /// <summary>
        /// The text differs from the member name by a missing g (Lanuage), so matching code must
        /// use the value as written.
        /// </summary>
        public const string LanguageRegionCount = "LanuageRegionCount";

        public const string LanguageText = "Language Text";

        public const string LanguageTextCount = "LanguageTextCount";

        public const string Level = "Level";

        public const string LoggingCount = "LoggingCount";

        public const string LoggingGroup = "LoggingGroup";

        public const string LoggingRecord = "LoggingRecord";

        public const string LoggingRecordCount = "LoggingRecordCount";

        public const string LoggingService = "LoggingService";

        public const string Max = "Max";

        public const string Min = "Min";

        public const string Name = "Name";

        /// <summary>
        /// The value is the short form NoOfCrl, not the member name.
        /// </summary>
        public const string NoOfCertificateInRevocationList = "NoOfCrl";

        public const string NoOfCertification = "NoOfCertification";

        public const string NoOfConnections = "NoOfConnections";

        public const string NoOfContents = "NoOfContents";

        public const string NoOfConverters = "NoOfConverters";

        public const string NoOfEquipments = "NoOfEquipments";

        public const string NoOfFamilies = "NoOfFamilies";

        /// <summary>
        /// The value ends in upper-case IDS, unlike the member name.
        /// </summary>
        public const string NoOfLanguageIds = "NoOfLanguageIDS";

        public const string NoOfLanguages = "NoOfLanguages";

        public const string NoOfLoggingGroups = "NoOfLoggingGroups";

        public const string NoOfLoggingRecords = "NoOfLoggingRecords";

        public const string NoOfPages = "NoOfPages";

        public const string NoOfRecipeGroups = "NoOfRecipeGroups";

        public const string NoOfRecipeIngredients = "NoOfRecipeIngredients";

        public const string NoOfRecipes = "NoOfRecipes";

        public const string NoOfTargetLoggingRecords = "NoOfTargetLoggingRecords";

        public const string NoOfUserGroups = "NoOfUserGroups";

        public const string NoOfUsers = "NoOfUsers";

        public const string NoOfVariables = "NoOfVariables";

        public const string NumberOfAlarmsPerGroup = "NumberOfAlarmsPerGroup";

        public const string NumberOfGroups = "NumberOfGroups";

        public const string NumberOfObjectsPerPage = "NumberOfObjectsPerPage";

        public const string NumberOfPopups = "NumberOfPopups";

        public const string Numeric = "Numeric";

        public const string NumericDisplay = "NumericDisplay";

        /// <summary>
        /// OpcSettings is the group name, and the next entries add a dotted member to it, e.g.
        /// OPCSettings followed by .EnableOPCSetting.
        /// </summary>
        public const string OpcSettings = "OPCSettings";

        public const string OpcSettings_EnableOpcSetting = "OPCSettings.EnableOPCSetting";

        /// <summary>
        /// The three security-level names here carry the OPCSettings prefix, while
        /// SecurityLevelForBrowse, ForRead and ForReadWrite further down hold them with no prefix.
        /// </summary>
        public const string OpcSettings_SecurityLevelForBrowse = "OPCSettings.SecurityLevelForBrowse";

        public const string OpcSettings_SecurityLevelForRead = "OPCSettings.SecurityLevelForRead";

        public const string OpcSettings_SecurityLevelForReadWrite = "OPCSettings.SecurityLevelForReadWrite";

        public const string OpcSettings_SecuritySetting = "OPCSettings.SecuritySetting";

        /// <summary>
        /// The value is spelled OpcUaCore, so its casing differs from the UA in the member name.
        /// </summary>
        public const string OpcUACore = "OpcUaCore";

        public const string OpcUAServer = "OpcUaServer";

        public const string OperationLog = "OperationLog";

        public const string Otherwise = "Otherwise";

        public const string Password = "Password";

        public const string PictureDisplay = "PictureDisplay";

        public const string Properties = "Properties";

        public const string Property = "Property";

        public const string PropertyInspector = "PropertyInspector";

        public const string PropertyName = "PropertyName";

        public const string PropertyObject = "PropertyObject";

        public const string PropertyObjects = "PropertyObjects";

        public const string RadioButton = "RadioButton";

        public const string Range = "Range";

        /// <summary>
        /// Dotted paths to the Range property under FromData and under ToData, the same parts as
        /// ConverterPropertyNames.FromData, ToData and Range.
        /// </summary>
        public const string RangeConverterFromDataFullName = "FromData.Range";

        public const string RangeConverterToDataFullName = "ToData.Range";

        public const string Recipe = "Recipe";

        public const string RecipeControl = "RecipeControl";

        public const string RecipeCount = "RecipeCount";

        public const string RecipeIngredientCount = "RecipeIngredientCount";

        public const string RecipeTotalDataCount = "RecipeTotalDataCount";

        public const string ResultValue = "ResultValue";

        public const string Screen = "Screen";

        public const string ScreenCount = "ScreenCount";

        public const string ScreenObjects = "ScreenObjects";

        public const string Screens = "Screens";

        public const string ScreenService = "ScreenService";

        public const string Scripts = "Scripts";

        /// <summary>
        /// Semicolon form; Transfer_SecurityLevel below holds the dotted Transfer.SecurityLevel,
        /// and the two never compare equal.
        /// </summary>
        public const string SecurityLevel = "Transfer;SecurityLevel";

        public const string SecurityLevelForBrowse = "SecurityLevelForBrowse";

        public const string SecurityLevelForRead = "SecurityLevelForRead";

        public const string SecurityLevelForReadWrite = "SecurityLevelForReadWrite";

        public const string SecurityPolicy = "SecurityPolicy";

        /// <summary>
        /// Semicolon form; Transfer_SecuritySetting below holds the dotted
        /// Transfer.SecuritySetting.
        /// </summary>
        public const string SecuritySetting = "Transfer;SecuritySetting";

        public const string SecuritySettingHardwareConfig = "Preferences;EnableHardwareConfiguration";

        public const string SecuritySettings = "SecuritySettings";

        public const string SecuritySettingsEnable = "SecuritySettings.Enable";

        public const string Service = "Service";

        /// <summary>
        /// The value is upper-case SRAMSize, unlike the member name SramSize.
        /// </summary>
        public const string SramSize = "SRAMSize";

        public const string String = "String";

        public const string Structure = "Structure";

        public const string StructureElement = "StructureElement";

        public const string SymbolImportVariable = "SymbolImportVariable";

        public const string Target = "Target";

        /// <summary>
        /// Another semicolon pair, here IMEUsedProject and DataLocation.
        /// </summary>
        public const string TargetDataLocation = "IMEUsedProject;DataLocation";

        public const string TargetHeight = "TargetHeight";

        public const string TargetLoggingRecordCount = "TargetLoggingRecordCount";

        public const string TargetService = "TargetService";

        public const string Text = "Text";

        /// <summary>
        /// The Transfer_ members hold dotted names under the Transfer prefix, and the underscore in
        /// each member name stands where the value has a dot.
        /// </summary>
        public const string Transfer_IPAddress = "Transfer.IPAddress";

        public const string Transfer_SecurityLevel = "Transfer.SecurityLevel";

        public const string Transfer_SecuritySetting = "Transfer.SecuritySetting";

        public const string Transfer_Type = "Transfer.Type";

        public const string Transparency = "Transparency";

        public const string TrustedCertificates = "TrustedCertificates";

        /// <summary>
        /// Only the folder name Trusted; TrustedCertificates above is a different string.
        /// </summary>
        public const string TrustedCertificatesFolder = "Trusted";

        public const string Type = "Type";

        public const string User = "User";

        public const string UserCount = "UserCount";

        /// <summary>
        /// The value starts with upper-case US (USerGroup), so a case-sensitive comparison with
        /// UserGroup fails.
        /// </summary>
        public const string UserGroup = "USerGroup";

        public const string UserGroupCount = "UserGroupCount";

        public const string UserManagement = "UserManagement";

        /// <summary>
        /// The member name does not match the value: it holds the semicolon form of
        /// SecuritySettings.Enable, whose dotted form is SecuritySettingsEnable above.
        /// </summary>
        public const string UserSecurity = "SecuritySettings;Enable";

        public const string ValidationDefinition = "ValidationDefinition";

        /// <summary>
        /// Only a file name with its extension; it carries no folder part.
        /// </summary>
        public const string ValidationFileName = "Validations.dat";

        public const string Value = "Value";

        public const string Variable = "Variable";

        public const string VariableCount = "VariableCount";

        public const string Watermark = "Watermark";

        public const string WebBrowser = "WebBrowser";

        /// <summary>
        /// WebServer settings use the dotted form, and the value has a capital S where the member
        /// name Webserver does not.
        /// </summary>
        public const string Webserver_Enable = "WebServer.Enable";

        public const string Webserver_PortNumber = "WebServer.PortNumber";

        /// <summary>
        /// The only WebServer security-level name; unlike the OPC settings there is no ReadWrite or
        /// Browse variant.
        /// </summary>
        public const string Webserver_SecurityLevelForRead = "WebServer.SecurityLevelForRead";

        public const string Webserver_SecuritySetting = "WebServer.SecuritySetting";

        public const string Zenzai = "Zenzai";
    }
}
