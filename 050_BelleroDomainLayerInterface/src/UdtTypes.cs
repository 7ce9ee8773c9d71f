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
        Union
    }
}
