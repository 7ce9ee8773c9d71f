using System.Linq;

namespace JaldeMex.SymbolSharing
{
    /// <summary>
    /// To indicate where a data type is coming from.
    /// </summary>
    public enum OriginOfDataType
    {
        /// <summary>
        /// The origin is not known yet.
        /// </summary>
        Unknown,

        /// <summary>
        /// The structure is pre-defined.
        /// </summary>
        PreDefinedStructure,

        /// <summary>
        /// The array is pre-defined.
        /// </summary>
        PreDefinedArray,

        /// <summary>
        /// The data type is user defined.
        /// </summary>
        UserDefined,

        /// <summary>
        /// The data type is defined by a module and therefore can not be exported nor can it be deleted.
        /// </summary>
        ModuleDefined,

        /// <summary>
        /// The data type is defined by an Add-On Instruction.
        /// </summary>
        AddOnInstructionDefined
    };
}
