using System;

namespace JaldeMex.SymbolSharing.ConceptCCN
{
    /// <summary>
    /// One field of a structure, keeping both the Common Format type and the type exactly as
    /// written.
    /// </summary>
    class SourceFieldDescription
    {
        /// <summary>Name of this field.</summary>
        public string FieldName;
        /// <summary>Type of this field in Common Format.</summary>
        public string FieldTypeName;
        /// <summary>Type of this field as written in the original source (possibly explicit reference to enumeration type).</summary>
        public string OriginalTypeName;
    }
}
