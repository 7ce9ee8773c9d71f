using System;

namespace Bellero.DomainLayer.Interface.Models.Device
{
    /// <summary>
    ///     Represents a port type.
    /// </summary>
    [Flags]
    public enum PortType
    {
        /// <summary>
        ///     None
        /// </summary>
        None = 0,

        /// <summary>
        ///     The COM serial serialPort type.
        /// </summary>
        COM = 1,

        /// <summary>
        ///     The ethernet serialPort type.
        /// </summary>
        Ethernet = 2,

        /// <summary>
        ///     The usb serialPort type.
        /// </summary>
        USB = 4,

        /// <summary>
        ///     The profibus serialPort type.
        /// </summary>
        Profibus = 8,

        /// <summary>
        ///     The can open serialPort type.
        /// </summary>
        CanOpen = 16,

        /// <summary>
        ///     The CompactFlash card slot.
        /// </summary>
        CF = 32,

        /// <summary>
        ///     The SD card slot.
        /// </summary>
        SD = 64
    }

}
