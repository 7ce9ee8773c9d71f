/*
 * Storage targets: SD card 0, USB storage 1, local storage 2, each with a Description key.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    public enum WriteDataTo : int
    {
        [Description("PI_SAVEIN_SDCARD")]
        SDCard,
        [Description("PI_SAVEIN_USB")]
        USBStorage,
        [Description("PI_DATALOCATION_LOCALSTORAGE")]
        LocalStorage
    }
}
