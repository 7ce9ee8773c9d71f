using System;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Kinds of user-defined type nodes. None is last, so its value is 5, not 0.
    /// </summary>
    public enum UdtTypes
    { 
        Structure,
        Array,
        Primitive,
        StructureElement,
        IsArray,
        None,
        StructList,
        Variable,
        NotSupported,

        /// <summary>A user-defined type whose members share one place in memory.</summary>
        Union,

        /// <summary>A type of BOOL elements (its arrays can be switched on and sized in the variable list).</summary>
        BOOL,

        /// <summary>A type of STRING elements (its arrays can be sized in the variable list).</summary>
        STRING,

        /// <summary>A type whose kind is not known (its variables never show as arrays).</summary>
        Unknown,

        /// <summary>An enumeration type: named values over an integer.</summary>
        Enumeration,

        /// <summary>The type of a screenlet's parameters (its children stay when a standard type is set).</summary>
        ScreenletParameters
    }
}
