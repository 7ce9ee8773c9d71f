namespace Domain.Core.DownloadManagement
{
    /// <summary>
    /// The result of a step of a download to a panel, as the transfer service hands it to the download
    /// controller. The service and the controller name some results differently: such names share one value.
    /// </summary>
    public enum CommunicationReturnStatus
    {
        Unknown,
        Success,
        Failure,
        Failed,
        ConnectReady,
        MemoryError,
        TransferExecutableNotFound,
        TcpIpVersionVerificationError,
        MultipleSelectedNetworkInterfacesError,
        MaximumProjectSizeExceeded,
        UpdatingNotPossible,
        SystemVersionsNotMatching,
        SystemUpgradeRequired,
        TargetProtectionFeatureNotAllowed,
        DisconnectFailure,
        ExportProject,
        FileTransferFailure,
        ProcessCommandFailure,
        IncompleteUpdateRequiresResetOfTarget,
        SshTransferFailure,
        LogonMachinePasswordRequired,
        LogonAttemptsExceeded,
        BackupError,
        ApplicationMissing,
        ApplicationModified,
        BRAND_PROTOCOL_ERROR,
        CONNECTED_TO_BROKEN_TARGET_SWITCHING_TO_LEGACY,
        EWF_ENABLED,
        EXPORT_OPERATION_LOG_FAILED,
        INCOMPATIBLE_RUNTIME_VERSION_UPDATE_WITH_INSTALLER,
        INCOMPATIBLE_TARGET,
        INVALID_ADPACKAGE,
        INVALID_PASSWORD,
        INVALID_PROJECT_ID,
        INVALID_SECURITY_LEVEL,
        INVALID_SOURCE_BINARY,
        INVALID_USERNAME,
        KEEP_ALL_DATA,
        KEEP_RUNTIME_DATA,
        LEGACY_TARGET_SWITCH_CANCELLED,
        RECONNECT_REQUIRED,
        RUNNING_APPLICATIONS_CHECK_ERROR,
        RUNTIME_VERSION_TARGET_HIGHER,
        RUNTIME_VERSION_TARGET_PANEL_HIGHER,
        TARGET_AND_BUILD_ARE_IN_THE_SAME_RUNTIME_VERSION,
        TARGET_IS_OLD_REVISION_TARGET,
        TARGET_MEMORY_SIZE_IS_DIFFERENT,
        TARGET_TYPE_IS_DIFFERENT,

        /// <summary>The controller's name of <see cref="Success"/>.</summary>
        NORMAL_COMPLETION = Success,

        /// <summary>The controller's name of <see cref="MaximumProjectSizeExceeded"/> (it shows the project-size message for it).</summary>
        INVALID_RUNTIME_VERSION = MaximumProjectSizeExceeded,

        /// <summary>The controller's name of <see cref="TargetProtectionFeatureNotAllowed"/>, a protected panel (it asks for the user's credentials then).</summary>
        PROJECT_PROTECTION = TargetProtectionFeatureNotAllowed,
    }
}
