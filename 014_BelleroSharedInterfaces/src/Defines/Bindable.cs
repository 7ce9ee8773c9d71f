using System;

namespace Bellero.SharedInterfaces.Defines
{
    /// <summary>
    /// The Bindable values for properties that are bindable
    /// </summary>

    [Flags]
    public enum Bindable
    {
        /// <summary>
        /// None is 0, WriteOnly is 1 and ReadOnly is 2, which keeps the bits distinct.
        /// </summary>
        None,
        WriteOnly,
        ReadOnly,
        ReadWrite = ReadOnly | WriteOnly
    }
}
