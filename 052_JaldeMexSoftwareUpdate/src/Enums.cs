using System;

namespace JaldeMex.SoftwareUpdate
{
    /// <summary>
    /// Outcome of LaunchManager.SendCommandLineToBackgroundSesu.
    /// </summary>
    public enum SendCommandLineResult
    {
        Failed,
        Succeeded,
        NewServerCreated,
    }

    /// <summary>
    /// Which kinds of updates a popup tells about; values combine.
    /// </summary>
    [Flags]
    public enum InformOnUpdateKind
    {
        None = 0,
        InformOnNewCritical = 1,
        InformOnAvailableCritical = 2,
        InformOnNewNormal = 4,
    }

    public enum CheckForUpdatesResult
    {
        Success,
        UpdatesFound,
        NoConnection,
        Failed,
    }
}
