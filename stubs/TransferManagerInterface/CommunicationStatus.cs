// Stand-in for TransferManagerInterface (see TransferTypes.cs): the results the transfer manager reports.
using System.Collections.Generic;

namespace TransferManagerInterface
{
    /// <summary>The result of a transfer-manager call.</summary>
    public enum CommunicationStatus
    {
        Success,
        Error,
        CommunicationConnecting,
        CommunicationConnectReady,
        CommunicationConnectionRequestAccepted,
        CommunicationConnectionUpdating,
        CommunicationBootloaderConnectReady,
        CommunicationMemoryFailed,
        CommunicationTransferExecutableNotFoundError,
        CommunicationTcpipVersionVerificationError,
        CommunicationMultipleSelectedNetworkInterfacesError,
        CommunicationSystemUpdatingError,
        CommunicationSystemVersionNotMatchingError,
        CommunicationSystemUpgradeRequired,
        CommunicationSystemVersionsNotEqual,
        CommunicationSystemVersionsEqual,
        CommunicationCoreVersionWarning,
        CommunicationProjectNotProtected,
        CommunicationExportRuntimeDataNotification,
        CommunicationAuthenticationFailed,
        CommunicationClaimsCsrfTokenIncorrect,
        CommunicationClaimsMachinePasswordRequired,
        CommunicationClaimsAbcError,
    }

    /// <summary>A result with the lines the panel sent with it (versions, runtime data names).</summary>
    public struct CommunicationInformation
    {
        public CommunicationInformation(CommunicationStatus status, IList<string> informations)
        {
            Status = status;
            Informations = informations;
        }

        public CommunicationStatus Status { get; set; }

        public IList<string> Informations { get; set; }
    }
}
