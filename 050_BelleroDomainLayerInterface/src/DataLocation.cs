using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Represents the data location type in the enumeration
    /// </summary>
    public enum DataLocation
    {
        /// <summary>
        /// The alarm record will be stored in the HMI unit's Flash ROM
        /// </summary>
        [Description("PI_DATALOCATION_INTERNAL")] Internal = 0,

        /// <summary>
        /// The data location is SD card.
        /// </summary>
        [Description("PI_SAVEIN_SDCARD")] SDCard = 1,

        /// <summary>
        /// The data location is USB storage.
        /// </summary>
        [Description("PI_SAVEIN_USB")] USBStorage = 2,

        /// <summary>
        /// The data is kept in memory only.
        /// </summary>
        MemoryOnly = 3,

        EmbeddedResource,

        USBTmpFolder,

        SDCardTmpFolder
    }
}
