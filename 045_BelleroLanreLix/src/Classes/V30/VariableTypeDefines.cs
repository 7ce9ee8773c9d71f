/*
 * Holds the element names, property IDs, type values and separators that the variable type
 * migration uses to read the legacy VariableTypes XML and to build tab-separated import rows.
 */
namespace Bellero.LanreLix.Classes.V30
{
    internal static class VariableTypeDefines
    {
        #region Fields

        internal const string AttribComment = "Comment";
        internal const string AttribDimensions = "Dimensions";
        internal const string AttribElementType = "ElementType";
        internal const string AttribId = "ID";
        internal const string AttribName = "Name";
        internal const string AttribType = "Type";
        internal const string NodeFolder = "Folder";
        internal const string NodeStructureElement = "StructureElement";
        internal const string NodeVariableType = "VariableType";
        internal const string Property = "Property";
        /// <summary>
        /// Compared without regard to case against each type's Type property; types of any other
        /// kind produce no row.
        /// </summary>
        internal const string ValueArray = "Array";
        internal const string ValueStructure = "Structure";

        /// <summary>
        /// Must match the delimiter used for the variable rows, since both sets of rows share one
        /// import table.
        /// </summary>
        internal static string COLUMN_SEPARATOR_STRING = "\t";

        internal static string NAME_SEPARATOR_STRING = ".";

        #endregion
    }
}
