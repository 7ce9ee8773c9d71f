namespace Bellero.DomainLayer.Interface.EventHandlers
{
    /// <summary>
    /// Raised by the target service when the target's "Preferences;EnableEthernetDownload" is on.
    /// </summary>
    public class EnableEthernetDownload : IEventSubscribeBase
    {
    }

    /// <summary>
    /// Raised by the target service when the target's "Preferences;EnableHardwareConfiguration" is off.
    /// </summary>
    public class EnableHardwareConfigDisableEvent : IEventSubscribeBase
    {
    }

    /// <summary>
    /// Raised by the target service when the target's "Preferences;KeepRuntimeData;ConfirmationDialog" is off.
    /// </summary>
    public class KeepRuntimeDataConfirmationDialogEvent : IEventSubscribeBase
    {
    }

    /// <summary>
    /// Raised by the target service when the target's transfer type is switched to Ethernet.
    /// </summary>
    public class TransferTypeChanged : IEventSubscribeBase
    {
    }
}
