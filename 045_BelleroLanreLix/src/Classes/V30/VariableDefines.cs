/*
 * Holds the fixed strings that the variable migration matches against the legacy variable XML
 * (element names, property IDs and binding fields), plus the row types and separators it writes
 * into the tab-separated import table.
 */
namespace Bellero.LanreLix.Classes.V30
{
    internal static class VariableDefines
    {
        #region Fields

        // Common
        internal const string Address = "Address";
        internal const string AddressEnabled = "AddressEnabled";
        internal const string BaseAddress = "BaseAddress";
        internal const string BaseAddressType = "BaseAddressType";
        internal const string Converter = "Converter";
        /// <summary>
        /// Row type written for a variable whose parent XML element is itself a Variable, i.e. a
        /// nested member.
        /// </summary>
        internal const string ChildVariable = "ChildVariable";
        internal const string ConverterBinding = "ConverterBinding";
        internal const string DataSharing = "DataSharing";
        internal const string Dimensions = "Dimensions";
        internal const string ElementType = "ElementType";
        internal const string HasBinding = "HasBinding";
        internal const string HasInputRange = "HasInputRange";
        internal const string Id = "ID";
        internal const string InitialValue = "InitialValue";
        internal const string InputMax = "InputMax";
        internal const string InputMin = "InputMin";        
        internal const string InputRange = "InputRange";
        internal const string IsMinusIncluded = "IsMinusIncluded";
        internal const string MaxValue = "MaxValue";
        internal const string MinValue = "MinValue";
        internal const string Name = "Name";
        internal const string NodeFolder = "Folder"; 
        /// <summary>
        /// Used both as the XML element name selected when walking the tree and as the row type of
        /// a top-level variable row.
        /// </summary>
        internal const string NodeVariable = "Variable";
        internal const string NumberOfBytes = "NumberOfBytes";
        /// <summary>
        /// Same text as NodeVariable, so a child variable's parent element is found under the same
        /// element name.
        /// </summary>
        internal const string ParentVariable = "Variable";
        internal const string Property = "Property";
        internal const string PropertyBinding = "PropertyBinding"; 
        internal const string Quality = "Quality";
        internal const string RetentiveEnabled = "RetentiveEnabled"; 
        internal const string ShareMode = "ShareMode"; 
        internal const string Size = "Size";
        internal const string Source = "Source";
        internal const string StringEncode = "StringEncode";
        internal const string Target = "Target";
        internal const string Type = "Type";
        internal const string Value = "Value";
        internal const string ValueUnit = "ValueUnit";
        internal const string VariableLength = "VariableLength";

        // Binding
        internal const string BindConverter = "Converter";
        internal const string BindDirection = "Direction";
        internal const string BindField = "Field";
        internal const string Binding = "Binding";
        internal const string BindIsArray = "IsArray";
        internal const string BindObject = "Object";
        /// <summary>
        /// Its values are compared against "Variable" and "GraphicalObject"; bindings of the latter
        /// kind are not migrated.
        /// </summary>
        internal const string BindType = "ObjectType";
        internal const string BindValue = "Value";

        /// <summary>
        /// Prefixes every cell of an import row, is used inside the title rows and is passed to
        /// ImportVariables as the column delimiter, so all three must agree.
        /// </summary>
        internal static string COLUMN_SEPARATOR_STRING = "\t";

        /// <summary>
        /// Joins a parent name and a child name into a full path, e.g. "Motor" and "Speed" become
        /// "Motor.Speed".
        /// </summary>
        internal static string NAME_SEPARATOR_STRING = ".";

        #endregion
    }
}
