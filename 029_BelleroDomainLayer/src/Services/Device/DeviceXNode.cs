namespace Bellero.DomainLayer.Services.Device
{
    using Bellero.Utilities;

    /// <summary>
    /// The devide xml node names.
    /// </summary>
    [CoverageExclude]
    internal static class DeviceXNode
    {
        /// <summary>
        /// The address property.
        /// </summary>
        internal const string Address = "Address";

        /// <summary>
        /// The configuration node.
        /// </summary>
        internal const string ConfigurationNode = "/Address/Configuration";

        /// <summary>
        /// The default node.
        /// </summary>
        public const string Default = "Default";

        /// <summary>
        /// The Default property data type.
        /// </summary>
        public const string DefaultDataType = "DINT";

        /// <summary>
        /// The display name property.
        /// </summary>
        internal const string DisplayName = "DisplayName";

        /// <summary>
        /// The driver node name.
        /// </summary>
        public const string Driver = "Driver";

        /// <summary>
        /// The driver type.
        /// </summary>
        internal const string DriverType = "DriverType";

        /// <summary>
        /// The equipment node name.
        /// </summary>
        internal const string Equipment = "Equipment";

        /// <summary>
        /// The flow property.
        /// </summary>
        internal const string Flow = "Flow";

        /// <summary>
        /// The flow1 property.
        /// </summary>
        internal const string Flow1 = "Flow1";

        /// <summary>
        /// The flow2 property.
        /// </summary>
        internal const string Flow2 = "Flow2";

        /// <summary>
        /// The height node name.
        /// </summary>
        public const string Height = "Height";

        /// <summary>
        /// The HMI driver path.
        /// </summary>
        public const string HMIDriverPath = "/Driver/Information";

        /// <summary>
        /// The horizontal image.
        /// </summary>
        internal const string HorizontalImage = "HorizontalImage";

        /// <summary>
        /// The ID property.
        /// </summary>
        public const string ID = "ID";

        /// <summary>
        /// The identity property.
        /// </summary>
        internal const string Identity = "Identity";

        /// <summary>
        /// The information path.
        /// </summary>
        public const string InfoPropertyPath = "Information/Property[@ID=\"{0}\"]";

        /// <summary>
        /// The information node name.
        /// </summary>
        internal const string InformationNode = "Information";

        /// <summary>
        /// The integer property.
        /// </summary>
        public const string Integer = "Integer";

        /// <summary>
        /// The internal name.
        /// </summary>
        public const string InternalName = "InternalName";

        /// <summary>
        /// Pipe string constant.
        /// </summary>
        internal const char PipeString = '|';

        /// <summary>
        /// The IO driver node.
        /// </summary>
        public const string IODriverNode = "IODriverList";

        /// <summary>
        /// The IO manager folder.
        /// </summary>
        public const string IOManagerFolder = "IOManager";

        /// <summary>
        /// The io manufacturer name.
        /// </summary>
        public const string IOManufacturerName = "ManufacturerName";

        /// <summary>
        /// The io manufacturer path.
        /// </summary>
        public const string IOManufacturerPath = "/IODriverList/Manufacturer";

        /// <summary>
        /// Manufactuer.
        /// </summary>
        public const string Manufacturer = "Manufacturer";

        /// <summary>
        /// The max allowed driver node name.
        /// </summary>
        public const string MaxAllowedDriver = "MaxAllowedDriver";

        /// <summary>
        /// The max allowed equipment node name.
        /// </summary>
        public const string MaxAllowedEquipment = "MaxAllowedEquipment";

        /// <summary>
        /// The models.
        /// </summary>
        public const string Models = "Models";

        /// <summary>
        /// The model path.
        /// </summary>
        public const string ModelsNodePath = "/RuntimeDevices/Defaults/Model/text()";

        /// <summary>
        /// The module name.
        /// </summary>
        public const string ModuleName = "ModuleName";

        /// <summary>
        /// The name node name.
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// The number of connections node name.
        /// </summary>
        public const string NoOfConnections = "NoOfConnections";

        /// <summary>
        /// No of contents object.
        /// </summary>
        public const string NoOfContents = "NoOfContents";

        /// <summary>
        /// The number of equipments.
        /// </summary>
        public const string NoOfEquipments = "NoOfEquipments";

        /// <summary>
        /// The number of families.
        /// </summary>
        public const string NoOfFamilies = "NoOfFamilies";

        /// <summary>
        /// No of language IDs in model element
        /// </summary>
        public const string NoOfLanguageIDS = "NoOfLanguageIDS";

        /// <summary>
        /// No of languages object
        /// </summary>
        public const string NoOfLanguages = "NoOfLanguages";

        /// <summary>
        /// The Number of logging groups node name.
        /// </summary>
        public const string NoOfLoggingGroups = "NoOfLoggingGroups";

        /// <summary>
        /// The Number of logging records node name.
        /// </summary>
        public const string NoOfLoggingRecords = "NoOfLoggingRecords";

        /// <summary>
        /// The number of pages.
        /// </summary>
        public const string NoOfPages = "NoOfPages";

        /// <summary>
        /// The Number of recipe groups node name.
        /// </summary>
        public const string NoOfRecipeGroups = "NoOfRecipeGroups";

        /// <summary>
        /// The Number of recipes ingredients node name.
        /// </summary>
        public const string NoOfRecipeIngredients = "NoOfRecipeIngredients";

        /// <summary>
        /// The Number of recipes node name.
        /// </summary>
        public const string NoOfRecipes = "NoOfRecipes";

        /// <summary>
        /// The number of target logging records node name.
        /// </summary>
        public const string NoOfTargetLoggingRecords = "NoOfTargetLoggingRecords";

        /// <summary>
        /// The user groups.
        /// </summary>
        public const string NoOfUserGroups = "NoOfUserGroups";

        /// <summary>
        /// The users.
        /// </summary>
        public const string NoOfUsers = "NoOfUsers";

        /// <summary>
        /// The variables object.
        /// </summary>
        public const string NoOfVariables = "NoOfVariables";

        /// <summary>
        /// The number of alarms per group.
        /// </summary>
        public const string NumberOfAlarmsPerGroup = "NumberOfAlarmsPerGroup";

        /// <summary>
        /// The number of groups
        /// </summary>
        public const string NumberOfGroups = "NumberOfGroups";

        /// <summary>
        /// The number of objects per page.
        /// </summary>
        public const string NumberOfObjectsPerPage = "NumberOfObjectsPerPage";

        /// <summary>
        /// The number of popups.
        /// </summary>
        public const string NumberOfPopups = "NumberOfPopups";

        /// <summary>
        /// The override node name.
        /// </summary>
        public const string Override = "Override";

        /// <summary>
        /// The PLC device series path.
        /// </summary>
        public const string PLCDeviceSeriesPath = "/PLCDevices/PLCSeries";

        /// <summary>
        /// The PLC series name.
        /// </summary>
        public const string PLCInfoSeriesPath = "/PLCInfo/Series";

        /// <summary>
        /// The property node name.
        /// </summary>
        public const string Property = "Property";

        /// <summary>
        /// The property path.
        /// </summary>
        public const string PropertyPath = "PropertyInfo/Property[@Name=\"{0}\"]";

        /// <summary>
        /// The property info.
        /// </summary>
        internal const string PropertyInfo = "PropertyInfo";

        /// <summary>
        /// The read only property.
        /// </summary>
        internal const string ReadOnly = "ReadOnly";

        /// <summary>
        /// The run time device path.
        /// </summary>
        public const string RuntimeDevicesPath = "/RuntimeDevices/RuntimeSeries";

        /// <summary>
        /// The sd card type.
        /// </summary>
        internal const string SDCard = "SDCard";

        /// <summary>
        /// The SRAM type.
        /// </summary>
        internal const string SRAM = "SRAM";

        /// <summary>
        /// The run time device series.
        /// </summary>
        public const string SeriesNodePath = "/RuntimeDevices/Defaults/Series/text()";

        /// <summary>
        /// The string ID property.
        /// </summary>
        internal const string StringID = "StringID";

        /// <summary>
        /// The supports power.
        /// </summary>
        internal const string SupportsPower = "SupportsPower";

        /// <summary>
        /// The supports power1.
        /// </summary>
        internal const string SupportsPower1 = "SupportsPower1";

        /// <summary>
        /// The supports power2.
        /// </summary>
        internal const string SupportsPower2 = "SupportsPower2";

        /// <summary>
        /// The time stamp node name.
        /// </summary>
        public const string TimeStamp = "TimeStamp";

        /// <summary>
        /// The element type.
        /// </summary>
        internal const string Type = "Type";

        /// <summary>
        /// The USB storage type.
        /// </summary>
        internal const string USBStorage = "USBStorage";

        /// <summary>
        /// The ui layout fields.
        /// </summary>
        public const string UILayoutFields = "UILayout/Fields";

        /// <summary>
        /// The UI Path.
        /// </summary>
        public const string UIPath = "UIPath";

        /// <summary>
        /// The vertical image.
        /// </summary>
        internal const string VerticalImage = "VerticalImage";

        /// <summary>
        /// The version node name.
        /// </summary>
        public const string Version = "Version";

        /// <summary>
        /// The width property.
        /// </summary>
        internal const string Width = "Width";

        /// <summary>
        /// The XPath of the device CPUs.
        /// </summary>
        internal const string XPath_Device_CPUs = "Info/CPUs";

        /// <summary>
        /// The XPath of the device default equipment.
        /// </summary>
        internal const string XPath_Device_Default_Equipment = "IOManager/Property[@ID=\"Equipment1\"]";

        /// <summary>
        /// The XPath of the device driver
        /// </summary>
        internal const string XPath_Device_Driver = "IOManager/Property[@ID=\"Driver\"]";

        /// <summary>
        /// The XPath of the device link interfaces.
        /// </summary>
        internal const string XPath_Device_LinkInterfaces = "Info/LinkInterfaces";

        /// <summary>
        /// The XPath of the device HMI display name.
        /// </summary>
        internal const string XPath_Device_Q_HMI_DISPLAY_NAME = "Identity/DisplayName/text()";

        /// <summary>
        /// The XPath of the PLC display name.
        /// </summary>
        internal const string XPath_Device_Q_PLC_DISPLAY_NAME = "Identity/DisplayName/text()";

        /// <summary>
        /// The XPath of the device additional port 1.
        /// </summary>
        internal const string XPath_Model_Modules_AdditionalPort1 = "Model/Modules/Module[@Name='ADDITIONALPORT1']";

        /// <summary>
        /// The XPath of the ao device Additional Port 1 flow.
        /// </summary>
        internal const string XPath_Model_Modules_AdditionalPort1_Flow = "Model/Modules/Module[@Name='ADDITIONALPORT1']/Feature[@Name='Flow']";

        /// <summary>
        /// The XPath of the ao device Additional Port 1 flow1.
        /// </summary>
        internal const string XPath_Model_Modules_AdditionalPort1_Flow1 = "Model/Modules/Module[@Name='ADDITIONALPORT1']/Feature[@Name='Flow1']";

        /// <summary>
        /// The XPath of the ao device Additional Port 1 flow2.
        /// </summary>
        internal const string XPath_Model_Modules_AdditionalPort1_Flow2 = "Model/Modules/Module[@Name='ADDITIONALPORT1']/Feature[@Name='Flow2']";

        /// <summary>
        /// The XPath of the ao device Additional Port 1 speed.
        /// </summary>
        internal const string XPath_Model_Modules_AdditionalPort1_Speed = "Model/Modules/Module[@Name='ADDITIONALPORT1']/Feature[@Name='Speed']";

        /// <summary>
        /// The XPath of the ao device AlarmGroup.
        /// </summary>
        internal const string XPath_Model_Modules_AlarmGroup = "Model/Modules/Module[@Name='AlarmGroup']";

        /// <summary>
        /// The XPath of the ao device AlarmRecord.
        /// </summary>
        internal const string XPath_Model_Modules_AlarmRecord = "Model/Modules/Module[@Name='AlarmRecord']";

        /// <summary>
        /// The XPath of the ao device com port 1.
        /// </summary>
        internal const string XPath_Model_Modules_Com1 = "Model/Modules/Module[@Name='COMPort1']";

        /// <summary>
        /// The XPath of the ao device com port 1 flow.
        /// </summary>
        internal const string XPath_Model_Modules_Com1_Flow = "Model/Modules/Module[@Name='COMPort1']/Feature[@Name='Flow']";

        /// <summary>
        /// The XPath of the ao device com port 1 flow1.
        /// </summary>
        internal const string XPath_Model_Modules_Com1_Flow1 = "Model/Modules/Module[@Name='COMPort1']/Feature[@Name='Flow1']";

        /// <summary>
        /// The XPath of the ao device com port 1 flow2.
        /// </summary>
        internal const string XPath_Model_Modules_Com1_Flow2 = "Model/Modules/Module[@Name='COMPort1']/Feature[@Name='Flow2']";

        /// <summary>
        /// The XPath of the ao device com port 1 speed.
        /// </summary>
        internal const string XPath_Model_Modules_Com1_Speed = "Model/Modules/Module[@Name='COMPort1']/Feature[@Name='Speed']";

        /// <summary>
        /// The XPath of the ao device com port 2.
        /// </summary>
        internal const string XPath_Model_Modules_Com2 = "Model/Modules/Module[@Name='COMPort2']";

        /// <summary>
        /// The XPath of the ao device com port 2 flow.
        /// </summary>
        internal const string XPath_Model_Modules_Com2_Flow = "Model/Modules/Module[@Name='COMPort2']/Feature[@Name='Flow']";

        /// <summary>
        /// The XPath of the ao device com port 2 flow1.
        /// </summary>
        internal const string XPath_Model_Modules_Com2_Flow1 = "Model/Modules/Module[@Name='COMPort2']/Feature[@Name='Flow1']";

        /// <summary>
        /// The XPath of the ao device com port 2 flow2.
        /// </summary>
        internal const string XPath_Model_Modules_Com2_Flow2 = "Model/Modules/Module[@Name='COMPort2']/Feature[@Name='Flow2']";

        /// <summary>
        /// The XPath of the ao device com port 2 speed.
        /// </summary>
        internal const string XPath_Model_Modules_Com2_Speed = "Model/Modules/Module[@Name='COMPort2']/Feature[@Name='Speed']";

        /// <summary>
        /// The XPath of the ao device Connections.
        /// </summary>
        internal const string XPath_Model_Modules_Connections = "Model/Modules/Module[@Name='Connections']";

        /// <summary>
        /// The XPath of the ao device display.
        /// </summary>
        internal const string XPath_Model_Modules_Display = "Model/Modules/Module[@Name='Display']";

        /// <summary>
        /// The XPath of the ao device GraphicalPanels.
        /// </summary>
        internal const string XPath_Model_Modules_GraphicalPanels = "Model/Modules/Module[@Name='GraphicalPanels']";

        /// <summary>
        /// The XPath of the ao device IOManager.
        /// </summary>
        internal const string XPath_Model_Modules_IOManager = "Model/Modules/Module[@Name='IOManager']";

        /// <summary>
        /// The XPath of the device LanguageService.
        /// </summary>
        internal const string XPath_Model_Modules_LanguageService = "Model/Modules/Module[@Name='LanguageService']";

        /// <summary>
        /// The XPath of the ao device LoggingGroup.
        /// </summary>
        internal const string XPath_Model_Modules_LoggingGroup = "Model/Modules/Module[@Name='LoggingGroup']";

        /// <summary>
        /// The XPath of the ao device LoggingRecord.
        /// </summary>
        internal const string XPath_Model_Modules_LoggingRecord = "Model/Modules/Module[@Name='LoggingRecord']";

        /// <summary>
        /// The XPath of the device memory.
        /// </summary>
        internal const string XPath_Model_Modules_Memory = "Model/Modules/Module[@Name='Memory']";

        /// <summary>
        /// The XPath of the ao device RecipeService.
        /// </summary>
        internal const string XPath_Model_Modules_RecipeService = "Model/Modules/Module[@Name='RecipeService']";

        /// <summary>
        /// The XPath of the ao device TargetLoggingRecord.
        /// </summary>
        internal const string XPath_Model_Modules_TargetLoggingRecord = "Model/Modules/Module[@Name='TargetLoggingRecord']";

        /// <summary>
        /// The XPath of the device user groups.
        /// </summary>
        internal const string XPath_Model_Modules_UserGroups = "Model/Modules/Module[@Name='UserGroups']";

        /// <summary>
        /// The XPath of the device users.
        /// </summary>
        internal const string XPath_Model_Modules_Users = "Model/Modules/Module[@Name='Users']";

        /// <summary>
        /// The XPath of the device variables.
        /// </summary>
        internal const string XPath_Model_Modules_Variables = "Model/Modules/Module[@Name='Variables']";

        /// <summary>
        /// The XPath of the smp3 device display.
        /// </summary>
        internal const string XPath_Modules_Display = "Modules/Module[@Name='Display']";

        /// <summary>
        /// The XPath of the ao device ports.
        /// </summary>
        internal const string XPath_Modules_Ports = "Model/Modules/Module[@Name='IO']";

        /// <summary>
        /// The XPath of the plc driver name.
        /// </summary>
        internal const string XPath_PLC_XML_DriverName = "IOManager/Property[@ID=\"Driver\"]";

        /// <summary>
        /// The XPath of the ports node.
        /// </summary>
        internal const string XPath_PortsNode = "Modules/Module/Ports";

        /// <summary>
        /// The predicate that defines the active power rule.
        /// </summary>
        internal const string choiceRule = "Rule[@Type = 'Choice']";

        /// <summary>
        /// The item element name.
        /// </summary>
        internal const string Item = "Item";

        /// <summary>
        /// The items element name.
        /// </summary>
        internal const string Items = "Items";

        /// <summary>
        /// The driver node name.
        /// </summary>
        internal const string SioType = "SioType";

        /// <summary>
        /// The speed port.
        /// </summary>
        internal const string Speed = "Speed";
    }
}
