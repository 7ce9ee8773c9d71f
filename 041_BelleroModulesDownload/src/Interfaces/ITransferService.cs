/*
 * Declares the contract for working with a target device: connecting by IP address, checking and
 * removing project protection, uploading or updating, exporting runtime data, switching legacy
 * targets and disconnecting. Each method takes the target's name, and most of them return a
 * CommunicationReturnStatus code. Events report the start, progress and end of transfers and of
 * deployments as separate groups, along with errors and lost connections. The contract extends
 * IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Bellero.Modules.Download.Defines;
using Bellero.Modules.Download.Events;

namespace Bellero.Modules.Download.Interfaces
{
	public interface ITransferService : IDisposable
	{
		event EventHandler TransferStartedEvent;
		event EventHandler TransferProgressEvent;
		event EventHandler TransferEndedEvent;
		/// <summary>
		/// Only this event and TransferSwitchProgressEvent carry CommunicationEventArgs; every
		/// other event uses plain EventArgs.
		/// </summary>
		event EventHandler<CommunicationEventArgs> TransferErrorEvent;
		event EventHandler TransferConnectionLostEvent;
		event EventHandler<CommunicationEventArgs> TransferSwitchProgressEvent;
		event EventHandler ClientDisconnectedEvent;

		/// <summary>
		/// These three events form a start, progress and end group for deployment, apart from the
		/// transfer events above.
		/// </summary>
		event EventHandler TransferDeployStartedEvent;
		event EventHandler TransferDeployProgressEvent;
		event EventHandler TransferDeployEndedEvent;

		CommunicationReturnStatus CancelSwitchLegacyTarget(string brandName, string targetName);
		CommunicationReturnStatus CancelUpdateHmiTarget(string targetName);
		CommunicationReturnStatus CancelUploadHmiProject(string targetName);
		CommunicationReturnStatus CheckProjectProtection(string targetName);
		SecurityVersions CheckSecurityVersion(string targetName);
		/// <summary>
		/// Unlike ConnectLegacyTarget, which returns only a status code, this method returns a
		/// CommunicationInformation object.
		/// </summary>
		CommunicationInformation ConnectHmiTarget(IPAddress targetIPAddress, string targetName, string targetBuildPath, string brandName);
		CommunicationReturnStatus ConnectLegacyTarget(IPAddress targetIPAddress, string targetName, string targetBuildPath, string brandName);
		CommunicationReturnStatus DisconnectHmiTarget(string targetName);
		CommunicationReturnStatus DisconnectLegacyTarget(string brandName, string targetName);
		/// <summary>
		/// ExportRuntimeData and PrepareUpdate each return a list of CommunicationInformation
		/// rather than a single status.
		/// </summary>
		List<CommunicationInformation> ExportRuntimeData(string targetName);
		List<CommunicationInformation> PrepareUpdate(string targetName, bool updateSystem);
		CommunicationReturnStatus SwitchLegacyTarget(string targetBuildPath, string brandName, string targetName);
		/// <summary>
		/// The password arrives as a SecureString, and the SecurityVersions value from
		/// CheckSecurityVersion can be passed in as securityVersionCheck.
		/// </summary>
		CommunicationReturnStatus UnprotectTarget(string userName, System.Security.SecureString password, bool logOnRequired, string brandName, string targetName, bool runningLegacy, SecurityVersions securityVersionCheck);
		CommunicationReturnStatus UploadHmiProject(string targetName);
		/// <summary>
		/// actions is a list of key/value string pairs rather than a dictionary, so it keeps its
		/// order and can hold duplicate keys.
		/// </summary>
		CommunicationReturnStatus UpdateHmiTarget(string targetName, string applicationPath, List<KeyValuePair<string, string>> actions);
		/// <summary>
		/// Takes the same arguments and returns the same type as ConnectHmiTarget.
		/// </summary>
		CommunicationInformation PollConnectHmiTarget(IPAddress targetIPAddress, string targetName, string targetBuildPath, string brandName);
		/// <summary>
		/// Takes a list of string-keyed dictionaries with object values and reports the outcome
		/// only as a bool.
		/// </summary>
		bool CreateNetworkSettingsFile(List<Dictionary<string, object>> settingList);
	}
}
