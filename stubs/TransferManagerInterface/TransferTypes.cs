// Stand-in for TransferManagerInterface, the panel-transfer library's contract (the maker's device
// library, not served by any registry): how a panel is reached, its operating system, the results
// and events of a transfer. Only what the download module and the packager call.
namespace TransferManagerInterface
{
    /// <summary>How a panel is reached; TCP is the legacy installer's name for an Ethernet link.</summary>
    public enum TransferTypes
    {
        Ethernet = 0,
        USB = 1,
        File = 2,
        FTP = 3,
        TCP = Ethernet,
        USBCable = USB,
    }

    /// <summary>The kinds of content a transfer sends, by the names its events report in their Type.</summary>
    public enum TransferContentTypes
    {
        ApplicationData,
        ControllerConfigurationAndProjectData,
    }

    /// <summary>The operating system of a panel, in the order of the download module's own target OS list.</summary>
    public enum TargetOS
    {
        KanpaiOS,
        ZenzaiOS,
        NewPuppyOS,
        Windows,
        LT4000,
        Aurora,
    }

    /// <summary>Runtime data kept on a panel, which an update may keep, overwrite or clear.</summary>
    public enum RuntimeData
    {
        UserManagement,
        DataLogging,
        Alarm,
        OperationLog,
        Ethernet1,
        Ethernet2,
        KeepLocalStorage,
    }

    /// <summary>What an update does with one kind of runtime data.</summary>
    public enum TransferAction
    {
        SET_TO_APPLY_TO_CURRENT,
    }
}
