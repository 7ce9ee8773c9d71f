namespace Bellero.Infrastructure.Helpers
{
    /// <summary>The element and attribute names of the condition and property descriptions in the driver and equipment files.</summary>
    public static class XmlConditionNames
    {
        public const string Condition = "Condition";
        public const string Configuration = "Configuration";
        public const string Default = "Default";
        public const string Equipment = "Equipment";
        public const string Field = "Field";
        public const string Fields = "Fields";
        public const string Flow = "Flow";
        public const string Group = "Group";
        public const string Groups = "Groups";
        public const string Hidden = "Hidden";
        public const string Identity = "Identity";
        public const string Information = "Information";
        public const string InternalName = "InternalName";
        public const string ItemType = "ItemType";
        public const string Name = "Name";
        public const string Operator = "Operator";
        public const string Property = "Property";
        public const string PropertyInfo = "PropertyInfo";
        public const string ReadOnly = "ReadOnly";
        public const string Rule = "Rule";
        public const string SupportsPower = "SupportsPower";
        public const string Type = "Type";
        public const string TypeDefinitions = "TypeDefinitions";
        public const string UILayout = "UILayout";
        public const string UIPath = "UIPath";
        public const string Value = "Value";
    }

    /// <summary>The Type values of a property description.</summary>
    public static class XmlPropertyTypes
    {
        public const string Bool = "Bool";
        public const string Boolean = "Boolean";
        public const string Check = "Check";
        public const string Choice = "Choice";
        public const string Enum = "Enum";
        public const string Hex = "Hex";
        public const string Int = "Int";
        public const string Integer = "Integer";
        public const string List = "List";
        public const string Oct = "Oct";
        public const string SerialFlow = "SerialFlow";
        public const string SerialPower = "SerialPower";
        public const string SerialSpeed = "SerialSpeed";
        public const string SerialType = "SerialType";
        public const string String = "String";
        public const string Struct = "Struct";
        public const string UpDown = "UpDown";
    }

    /// <summary>The names that the XPath of a property is built from, and the key under which a property keeps its XPath.</summary>
    public static class XmlXpathName
    {
        public const string Condition = "Condition";
        public const string Name = "Name";
        public const string Property = "Property";
        public const string Value = "Value";
        public const string XPathValue = "XPathValue";
    }

    /// <summary>The attribute names of the elements of a driver file.</summary>
    public static class DriverElementAtt
    {
        public const string BaseType = "BaseType";
        public const string DisplayName = "DisplayName";
        public const string InternalName = "InternalName";
        public const string ModuleName = "ModuleName";
        public const string Name = "Name";
        public const string Rule = "Rule";
        public const string RuleType = "RuleType";
        public const string SioType = "SioType";
        public const string Type = "Type";
        public const string Value = "Value";
    }

    /// <summary>The element and attribute names of the fields and serial interfaces of a driver file.</summary>
    public static class DriverExNames
    {
        public const string Default = "Default";
        public const string Identity = "Identity";
        public const string InterfaceList = "InterfaceList";
        public const string Order = "Order";
        public const string Property = "Property";
        public const string Speed = "Speed";
        public const string Type = "Type";
    }

    /// <summary>The root element names of the two kinds of module files.</summary>
    public static class ModuleType
    {
        public const string Driver = "Driver";
        public const string Equipment = "Equipment";
    }

    /// <summary>The names of the equipment properties of the string settings.</summary>
    public static class XmlEquipmentProperty
    {
        public const string StringEncode = "StringEncode";
        public const string StringMode = "StringMode";
    }

    /// <summary>The name of the property that the serial settings depend on.</summary>
    public static class XmlConditioProperty
    {
        public const string SioType = "SioType";
    }

    /// <summary>The RuleType values of a property rule.</summary>
    public static class rule_Type
    {
        public const string Choice = "Choice";
        public const string MultiValue = "MultiValue";
        public const string Range = "Range";
    }

    /// <summary>The Type values of the serial settings of a driver, and the settings that the serial interface type decides.</summary>
    public static class DriverProperties
    {
        public const string SerialType = "SerialType";
        public const string SerialSpeed = "SerialSpeed";
        public const string SerialFlow = "SerialFlow";
        public const string SerialPower = "SerialPower";
        public const string Flow = "Flow";
        public const string VCC = "VCC";
    }

    /// <summary>The element that holds the text of an Identity.</summary>
    public static class Default
    {
        public const string String = "String";
    }
}
