/*
 * Declares the transfer channel kinds, the status codes that communication calls return, and the
 * outcomes of comparing security data between a target and the local side.
 */
namespace Bellero.Modules.Download.Defines
{
	/// <summary>
	/// The explicit values keep each channel's number fixed even if members are reordered.
	/// </summary>
	public enum TransferTypes { Ethernet = 0, USBCable = 1, FileSystem = 2 };

	/// <summary>
	/// These members have no explicit values, so each code's number comes from its position, and
	/// inserting a member renumbers every later one.
	/// </summary>
	public enum CommunicationReturnStatus
	{
		Successful,
		ConnectionFailed,
		SynchronizeFailed,
		UpdateFailed,
		UploadFailed,
		DisconnectionFailed,
		CancelTransferFailed,
		StartOnlineFailed,
		StopOnlineFailed,
		BrandMismatch,
		ProjectIDMismatch,
		RTSystemVersionLower,
		RTSystemVersionHigher,
		RTSystemVersionLegacy,
		ProjectCorrupted,
		ProjectVersionLower,
		ProjectVersionHigher,
		RequireAuthentication,
		AuthenticationFailed,
		Cancelled,
		SwitchFailed,
		InvalidUsername,
		InvalidPassword,
		MaxLoginCountReached,
		TargetReadOnly,
		InvalidTargetModel,
		ProjectSizeExceedMax,
		TransferSecurityCorrupted,
		TransferInvalidSecurity,
		InvalidDRAMSize,
		InvalidHWRev,
		KeepRuntimeData,
		ExportFailed,
		PrepareUpdateFailed,
		HigherVersion,
		LowerVersion,
		LegacyVersion,
		Ethernet1,
		Ethernet2,
		KeepLocalStorage,
		VersionIncompatible,
	};

	/// <summary>
	/// ITransferService.CheckSecurityVersion returns one of these values, and UnprotectTarget takes
	/// one back as its securityVersionCheck argument.
	/// </summary>
	public enum SecurityVersions
	{
		BothEmpty,
		TargetEmpty_LocalNotEmpty,
		TargetNotEmpty_LocalEmpty,
		TargetHasLowerVersion,
		TargetHasHigherVersion,
		SameVersion,
		TargetHasNoData,
	};

}
