namespace Domain.Core.DownloadManagement
{
    /// <summary>What an update does with a kind of runtime data on the panel (the transfer manager reads it by name).</summary>
    public enum RuntimeDataManagement
    {
        SET_TO_APPLY_TO_CURRENT,
    }

    /// <summary>The kinds of runtime data a panel keeps, by the names the panel reports them.</summary>
    public enum InformationData
    {
        UserManagement,
        DataLogging,
        Alarm,
        OperationLog,
        Ethernet1,
        Ethernet2,
        KeepLocalStorage,
    }
}
