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
        ReadWrite = ReadOnly | WriteOnly,
        /// <summary>Bindable on the screens' work area.</summary>
        Workarea = 4,
        /// <summary>Bindable in what is exported to the runtime.</summary>
        Export = 8,
        /// <summary>Bindable for display only.</summary>
        Display = 16,
        /// <summary>Bindable everywhere: work area, export and display.</summary>
        All = Workarea | Export | Display,
        /// <summary>Takes a runtime expression (the expression converter's Expression).</summary>
        RTEEXPRESSION = 32
    }
}
