using System;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>The kinds of port a driver talks through (the ports of a model's first module in the driver folder).</summary>
    [Flags]
    public enum PortType
    {
        None = 0,
        COM = 1,
        Ethernet = 2,
        USB = 4,
        Profibus = 8,
        CanOpen = 16,
        CF = 32,
        SD = 64
    }
}
