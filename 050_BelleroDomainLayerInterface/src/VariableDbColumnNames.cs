/*
 * Two sets of key strings for variables: property names of variable types and column names of the
 * variable table. Each string equals its constant's name, e.g. Size is "Size".
 */
namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Children, Description and Name here have the same text as constants in other key classes, so
    /// keys from either compare equal.
    /// </summary>
    public static class VarTypesPropertyNames
    {
        public const string ArrayNoOfElements = "ArrayNoOfElements";

        public const string Children = "Children";

        public const string Description = "Description";

        public const string Dimensions = "Dimensions";

        public const string ElementTypeName = "ElementTypeName";

        /// <summary>
        /// The only integer here; 65535 equals ushort.MaxValue, 2^16 - 1.
        /// </summary>
        public const int MaxVariableTypeCount = 65535;

        public const string Name = "Name";

        public const string Structure = "Structure";

        public const string VariableTypeChange = "VariableTypeChange";
    }

    /// <summary>
    /// Column names; InputRange sits beside the Lower and Upper names.
    /// </summary>
    public static class VariableDbColumnNames
    {
        public const string Address = "Address";

        public const string DataSharing = "DataSharing";

        public const string DataTypeName = "DataTypeName";

        public const string EnableVariableLength = "EnableVariableLength";

        public const string InitialValue = "InitialValue";

        public const string InputRange = "InputRange";

        public const string Lower = "Lower";

        public const string NumberOfBytes = "NumberOfBytes";

        public const string NumberOfWords = "NumberOfWords";

        public const string RetentiveEnabled = "RetentiveEnabled";

        public const string Size = "Size";

        public const string Source = "Source";

        public const string StringEncode = "StringEncode";

        public const string TypeName = "TypeName";

        public const string Upper = "Upper";

        public const string Value = "Value";

        public const string VariableLength = "VariableLength";
    }
}
