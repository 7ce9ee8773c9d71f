namespace Domain.Core.DownloadManagement
{
    /// <summary>
    /// What an update does with the runtime data on the panel (the transfer manager reads it by name): apply the
    /// choices made for each kind, or refresh all of it.
    /// </summary>
    public enum RuntimeDataManagement
    {
        SET_TO_APPLY_TO_CURRENT,
        REFRESH_ALL,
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
