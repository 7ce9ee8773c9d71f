using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.Download.Defines;
using Bellero.Modules.Download.Events;
using Bellero.Modules.Download.Extensions;
using Bellero.Modules.Download.Helpers;
using Bellero.Modules.Download.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using TransferManagerInterface;
using CommunicationInformation = Bellero.Modules.Download.Defines.CommunicationInformation;
using CommunicationEventArgs = Bellero.Modules.Download.Events.CommunicationEventArgs;

namespace Bellero.Modules.Download.Services
{
	public class TransferService : ITransferService, IDisposable
	{
		#region Fields
		private const	string				DestinationBackupFileName		= "DownloadPath";
		private const	string				Name							= "Name";
		private const	ushort				POLLNUMTRIES					= 15;
		private const	int					POLLWAIT						= 1500;
		private	const	string				TransferTypeName				= "Download";

		private	readonly	double			_deployStartValue;
		private	readonly	double			_downloadStartValue;
		private	int							_checkingTransferManagerEventsIntervalMiliSec	= 300;
		private	int							_deployStepIntervalSec							= 1;
		private	double						_deploySuccessValue								= 100;
		private	double						_downloadAndDeployFailureValue					= -100;
		private	double						_downloadSuccessValue							= 100;
		private	string						_deployContentType;
		private	ConcurrentDictionary<string, DeployTargetInfo>	_dictDeployInfoByTargetName;
		private	DispatcherTimer				_dispatcherTimerForCheckingTransferManagerEvents;
		private	bool						_isProtected;
		private	bool						_waitForClientDisconnectedToStopTimer;

		private	string						_projectID;
		private	DateTime						_projectBuild;
		private	IDomainLayer				_domainLayer;

		#endregion

		#region Events

		/// <summary>
		/// Event to handle when a client is disconnected.
		/// </summary>
		public event EventHandler ClientDisconnectedEvent;

		/// <summary>
		/// Event to handle when a target connection is down.
		/// </summary>
		public event EventHandler TransferConnectionLostEvent;

		/// <summary>
		/// Event to handle when a target deploy have finished.
		/// </summary>
		public event EventHandler TransferDeployEndedEvent;

		/// <summary>
		///  Event to handle when a target is deploying the transfer.
		/// </summary>
		public event EventHandler TransferDeployProgressEvent;

		/// <summary>
		/// Event to handle when a target have started to deploy a transfer.
		/// </summary>
		public event EventHandler TransferDeployStartedEvent;

		/// <summary>
		/// Event to handle when a transfer has ended.
		/// </summary>
		public event EventHandler TransferEndedEvent;

		/// <summary>
		/// Event to handle when a transfer has a failure.
		/// </summary>
		public event EventHandler<CommunicationEventArgs> TransferErrorEvent;

		/// <summary>
		///  Event to handle when the target is downloading the transfer.
		/// </summary>
		public event EventHandler TransferProgressEvent;

		/// <summary>
		/// Event to handle when the transfer has started.
		/// </summary>
		public event EventHandler TransferStartedEvent;

		/// <summary>
		/// Event to handle when the target is switching the version.
		/// </summary>
		public event EventHandler<CommunicationEventArgs> TransferSwitchProgressEvent;

		#endregion

		#region Constructor
		/// <summary>
		/// Default constructor for the transferService.
		/// </summary>
		public TransferService(	IEventAggregator			eventAggregator,
								IDomainLayer				domainLayer,
								string						projectID,
								DateTime					projectBuild)
		{
			_domainLayer	= domainLayer;
			_projectID		= projectID;
			_projectBuild	= projectBuild;

			TransferManagerInstanceProvider.BrandName	= ConfigurationManager.AppSettings["BrandName"];
			TargetModelsHelper.BrandName				= ConfigurationManager.AppSettings["BrandName"];

			ITransferManager	transferManager	= TransferManagerInstanceProvider.TransferManager;
			if (transferManager != null)
			{
				transferManager.DownloadProgressEvent	+= _transferProgressEvent;
				transferManager.ConnectionLostEvent		+= _transferConnectionLostEvent;
				transferManager.DeploymentStartedEvent	+= _transferDeployStartedEvent;
				transferManager.DeploymentEndedEvent	+= _transferDeployEndedEvent;
				transferManager.SocketErrorEvent		+= _transferSocketFailureEvent;
				transferManager.TransferStartedEvent	+= _transferStartedEvent;
				transferManager.TransferEndedEvent		+= _transferEndedEvent;
				transferManager.ClientDisconnectedEvent	+= _clientDisconnectedEvent;
				transferManager.TransferErrorEvent		+= _transferErrorEvent;
			}

			// A concurrency level of 2 is used because entries are changed both from transfer
			// manager events and from thread-pool deploy timer callbacks.
			_dictDeployInfoByTargetName						= new ConcurrentDictionary<string, DeployTargetInfo>(2, 1);

			_dispatcherTimerForCheckingTransferManagerEvents= new DispatcherTimer();
			_dispatcherTimerForCheckingTransferManagerEvents.Tick	+= _transferManagerCheckEvents;

			_deployContentType								= string.Empty;
			_downloadStartValue								= 0;
			_deployStartValue								= 0;
		}
		#endregion

		#region Public Methods

		/// <summary>
		///  Cancel the switch on the target.
		/// </summary>
		/// <param name="brandName">Specifies the brand name of the software installed on the target device.  </param>
		/// <param name="targetName">The target name where the switch need to be canceled.</param>
		[CoverageExcludeAttribute("Cant mock legacy installer.")]
		public CommunicationReturnStatus CancelSwitchLegacyTarget(string brandName, string targetName)
		{
			return DisconnectLegacyTarget(brandName, targetName);
		}

		/// <summary>
		///  Cancel the update on the target.
		/// </summary>
		/// <param name="targetName">The target name where the update need to be canceled. </param>
		/// <returns></returns>
		public CommunicationReturnStatus CancelUpdateHmiTarget(string targetName)
		{
			CommunicationReturnStatus	status =	CommunicationReturnStatus.CancelTransferFailed;

			ITransferManager			transferManager	= TransferManagerInstanceProvider.TransferManager;
			if (transferManager != null && transferManager.CancelDownload(targetName))
			{
				_isProtected	= false;
				status			= CommunicationReturnStatus.Successful;
			}

			return status;
		}

		/// <summary>
		///  Cancel an existing upload.
		/// </summary>
		/// <param name="targetName"> The target name where the upload need to be canceled. </param>
		/// <returns> true on success, otherwise false. </returns>
		public CommunicationReturnStatus CancelUploadHmiProject(string targetName)
		{
			return CommunicationReturnStatus.Successful;
		}

		/// <summary>
		///  Check if the project download in the target is protected.
		/// </summary>
		/// <param name="targetName">The target name to check the project if it is protected.</param>
		/// <returns>it returns true if the project is protected, otherwise it false.</returns>
		public CommunicationReturnStatus CheckProjectProtection(string targetName)
		{
			CommunicationReturnStatus	communicationStatus =	CommunicationReturnStatus.RequireAuthentication;

			ITransferManager			transferManager		= TransferManagerInstanceProvider.TransferManager;
			if (transferManager == null)
			{
				throw new InvalidOperationException("TransferManager is not initialized");
			}

			CommunicationStatus			managerStatus = transferManager.CheckProjectProtection(targetName);
			switch (managerStatus)
			{
				case CommunicationStatus.SUCCESSFUL:
				{
					_isProtected			= false;
					communicationStatus		= CommunicationReturnStatus.Successful;
					break;
				}
				case CommunicationStatus.PROTECTED:
				{
					_isProtected			= true;
					communicationStatus		= CommunicationReturnStatus.RequireAuthentication;
					break;
				}
				default:
				{
					communicationStatus		= CommunicationReturnStatus.SwitchFailed;
					break;
				}
			}

			return communicationStatus;
		}

		/// <summary>
		/// Check the security version that the target support.
		/// </summary>
		/// <param name="targetName">Specifies the target name.</param>
		/// <returns>Returns the security version that the target support.</returns>
		public SecurityVersions CheckSecurityVersion(string targetName)
		{
			ITransferManager transferManager = TransferManagerInstanceProvider.TransferManager;
			if (transferManager == null)
			{
				throw new InvalidOperationException("TransferManager is not initialized");
			}

			return transferManager.CheckSecurityVersion(targetName);
		}

		/// <summary>
		///  Connect the target.
		/// </summary>
		/// <param name="targetIPAddress"> Specifies the IP Address of the target device.</param>
		/// <param name="targetName">Specifies the name of the target HMI.</param>
		/// <param name="targetBuildPath">Specifies the path of the build folder which contains the Application "SimpleHMICE" and "ZallanexImaging".</param>
		/// <param name="brandName"> Specifies the brand name of the software installed on the target device.  </param>
		/// <returns>return true in case of success, otherwise return false.</returns>
		public CommunicationInformation ConnectHmiTarget(IPAddress targetIPAddress, string targetName, string targetBuildPath, string brandName)
		{
			return ConnectHmiTarget(targetIPAddress, targetName, targetBuildPath, brandName, false);
		}

		public CommunicationInformation ConnectHmiTarget(IPAddress targetIPAddress, string targetName, string targetBuildPath, string brandName, bool isInstall)
		{
			ITransferManager transferManager = TransferManagerInstanceProvider.TransferManager;
			if (transferManager == null)
			{
				throw new InvalidOperationException("TransferManager is not initialized");
			}

			string			fileSystemDestinationPath	= string.Empty;
			TransferTypes	transferType				= DownloadExtensions.TransferType(_domainLayer);
			if (transferType == TransferTypes.FileSystemOnly)
			{
				fileSystemDestinationPath		= DownloadExtensions.FileSystemDestinationPath(_domainLayer);
				if (fileSystemDestinationPath == null)
				{
					throw new InvalidOperationException("FileSystemDestinationPath should not be null");
				}
			}

			CommunicationInformation	communicationInformation =	new CommunicationInformation(CommunicationReturnStatus.ConnectionFailed, null);

			_isProtected	= false;
			string		projectId				= _projectID;
			DateTime		projectTimestamp		= _projectBuild;
			uint			targetModel				= TargetModelsHelper.GetTargetModel(targetName);
			TargetOS		targetOS				= TargetModelsHelper.GetTargetOS(targetModel);
			uint			targetMemoryBlockSize	= TargetModelsHelper.GetTargetMemoryBlockSize(targetModel);

			DirectoryInfo	directoryInfo			= new DirectoryInfo(targetBuildPath);
			long			totalSizeOfFiles		= 0;

			foreach (FileInfo fileInfo in directoryInfo.EnumerateFiles("*.*", SearchOption.AllDirectories))
			{
				// Each file is rounded up to whole memory blocks, and a file that is an exact
				// multiple still gets one extra block. Example: block size 4096, a 10000-byte file
				// counts as (2 + 1) * 4096 = 12288, and an 8192-byte file counts as 12288 as well.
				totalSizeOfFiles	+= ((fileInfo.Length	/ targetMemoryBlockSize)	+ 1) * targetMemoryBlockSize;
			}
			// A missing, blank or unparsable MaxProjectSize leaves the limit at 0, so any project
			// with at least one file is then rejected as too large. An empty build folder totals 0
			// and passes.
			string			sMaxProjectSize			= ConfigurationManager.AppSettings["MaxProjectSize"];
			long			iMaxProjectSize			= 0;
			if (!string.IsNullOrWhiteSpace(sMaxProjectSize))
			{
				Int64.TryParse(sMaxProjectSize, out iMaxProjectSize);
			}
			// The size check runs before the event timer starts and before any connect attempt, so
			// an oversized project never touches the target.
			if (totalSizeOfFiles>iMaxProjectSize)
			{
				return	new CommunicationInformation(CommunicationReturnStatus.ProjectSizeExceedMax, null);
			}
			string			sourceFileFolder		= Path.Combine(targetBuildPath, "application");

			ConnectionInformation			connectionInformation	= new ConnectionInformation(targetName, targetIPAddress.ToString(), projectId, projectTimestamp, string.Empty, brandName, targetModel, transferType, fileSystemDestinationPath, targetOS, sourceFileFolder);

			// The dispatcher timer pumps the transfer manager's queued events, so it must be
			// running before Connect is called. Without it, no progress, error or disconnect event
			// from the connect onwards reaches the handlers.
			_dispatcherTimerForCheckingTransferManagerEvents.Interval	= new TimeSpan(0, 0, 0, 0, _checkingTransferManagerEventsIntervalMiliSec);
			_dispatcherTimerForCheckingTransferManagerEvents.Start();
			// Cleared here so that a disconnect or error raised during this new connection cannot
			// stop the timer. It is set again only by DisconnectHmiTarget after a successful
			// disconnect.
			_waitForClientDisconnectedToStopTimer	= false;
			CommunicationStatus		status = transferManager.Connect(connectionInformation, isInstall);
			switch (status)
			{
				#region Successful connection
				case CommunicationStatus.SUCCESSFUL:
				// Security errors and the "still valid" statuses are all treated as a successful
				// connection and go on to the system version check.
				case CommunicationStatus.SECURITYERROR:
				// V2.2
				case CommunicationStatus.TRANSFERTYPESTILLVALID:
				case CommunicationStatus.DRAMSIZESTILLVALID:
				case CommunicationStatus.HWREVSTILLVALID:
				case CommunicationStatus.TARGETMODELSTILLVALID:
				{
					communicationInformation.Status	= CommunicationReturnStatus.Successful;

					if (transferType == TransferTypes.FileSystemOnly)
					{
						// A file-system-only transfer skips the system version check, since no
						// runtime system is involved.
						return communicationInformation;
					}

					TransferManagerInterface.CommunicationInformation	communicationResult		= transferManager.CheckSystemVersion(targetName);
					switch (communicationResult.Status)
					{
						#region In case of higher version
						case CommunicationStatus.NEEDSTOBEUPDATED:
						{
							communicationInformation.Status			= CommunicationReturnStatus.RTSystemVersionHigher;
							communicationInformation.Informations	= communicationResult.Informations;
							break;
						}
						#endregion
						#region In case of lower version
						case CommunicationStatus.HIGHRTSYSTEMVERSION:
						{
							communicationInformation.Status			= CommunicationReturnStatus.RTSystemVersionLower;
							communicationInformation.Informations	= communicationResult.Informations;
							break;
						}
						#endregion
						#region In case of legacy version
						case CommunicationStatus.LEGACYVERSIONERROR:
						{
							communicationInformation.Status			= CommunicationReturnStatus.RTSystemVersionLegacy;
							communicationInformation.Informations	= communicationResult.Informations;
							break;
						}
						#endregion
						#region In case the download is shutdown
						case CommunicationStatus.ROLLBACKERROR:
						{
							// The target is disconnected before returning ConnectionFailed. If the
							// disconnect succeeds, the timer keeps running until the
							// client-disconnected event arrives.
							DisconnectHmiTarget(targetName);
							communicationInformation.Status = CommunicationReturnStatus.ConnectionFailed;
							break;
						}
						#endregion
						#region In case of successful connection
						case CommunicationStatus.SUCCESSFUL:
						case CommunicationStatus.SWITCHSYSTEMSUCCESSFUL:
						{
							communicationInformation.Status = CommunicationReturnStatus.Successful;
							break;
						}
						#endregion
						#region In case there is error during connection
						default:
						{
							DisconnectHmiTarget(targetName);
							communicationInformation.Status	= CommunicationReturnStatus.ConnectionFailed;
							break;
						}
						#endregion
					}
					break;
				}
				#endregion
				#region In case of error during connection
				case CommunicationStatus.BRANDMISMATCH:
				{
					communicationInformation.Status	= CommunicationReturnStatus.BrandMismatch;
					break;
				}
				case CommunicationStatus.TARGETMODELINVALID:
				{
					communicationInformation.Status	= CommunicationReturnStatus.InvalidTargetModel;
					break;
				}
				// A handshake error stops event polling but leaves the status as ConnectionFailed.
				// This is the status that PollConnectHmiTarget retries on.
				case CommunicationStatus.ERRORHANDSHAKE:
				{
					_dispatcherTimerForCheckingTransferManagerEvents.Stop();
					break;
				}
				case CommunicationStatus.TARGETREADONLY:
				{
					_dispatcherTimerForCheckingTransferManagerEvents.Stop();
					communicationInformation.Status	= CommunicationReturnStatus.TargetReadOnly;
					break;
				}
				// The brand mismatch, invalid model and version incompatible cases leave the event
				// timer running.
				case CommunicationStatus.VERSIONINCOMPATIBLE:
				{
					communicationInformation.Status	= CommunicationReturnStatus.VersionIncompatible;
					break;
				}
					#endregion
			}

			return communicationInformation;
		}

		/// <summary>
		///  Connect the target.
		/// </summary>
		/// <param name="targetIPAddress">The target IP address to install.</param>
		/// <param name="targetName">The target name to install.</param>
		/// <param name="targetBuildPath">The target build path.</param>
		/// <param name="brandName">Specifies the brand name of the software installed on the target device.</param>
		/// <returns>Returns true on success, otherwise false.</returns>
		public CommunicationReturnStatus ConnectLegacyTarget(IPAddress targetIPAddress, string targetName, string targetBuildPath, string brandName)
		{
			string				destinationPath		= string.Empty;
			TransferTypes		transferType		= DownloadExtensions.TransferType(_domainLayer);
			if (transferType == TransferTypes.FileSystemOnly)
			{
				destinationPath					= DownloadExtensions.FileSystemDestinationPath(_domainLayer);
			}

			TargetModelsHelper.TargetOS		targetOS			= TargetModelsHelper.GetTargetOS(TargetModelsHelper.GetTargetModel(targetName));
			CommunicationReturnStatus			status				= CommunicationReturnStatus.ConnectionFailed;
			// Windows targets are never handled by the legacy installer and always return
			// ConnectionFailed.
			if (targetOS != TargetModelsHelper.TargetOS.WIN)
			{
				LegacyInstaller		installer	= TransferManagerInstanceProvider.GetLegacyInstaller(brandName, targetOS, targetName);
				// The switch progress handler is removed again only in DisconnectLegacyTarget.
				installer.TransferSwitchProgressEvent	+= OnInstallerTransferSwitchProgressEvent;
				// Only installer results 0 and 5 are mapped. Any other code returns
				// ConnectionFailed.
				switch (installer.ConnectTarget(transferType, targetIPAddress, targetName, targetOS))
				{
					case 5:
					{
						status	= CommunicationReturnStatus.RequireAuthentication;
						break;
					}
					case 0:
					{
						status	= CommunicationReturnStatus.Successful;
						break;
					}
				}
			}

			return status;
		}

		/// <summary>
		///  Disconnect the target.
		/// </summary>
		/// <param name="targetName">Specifies the target name.</param>
		/// <returns>it returns true on success, otherwise false.</returns>
		public CommunicationReturnStatus DisconnectHmiTarget(string targetName)
		{
			CommunicationReturnStatus			status = CommunicationReturnStatus.Successful;
			ITransferManager					manager = TransferManagerInstanceProvider.TransferManager;
			if (manager != null && manager.IsConnected(targetName))
			{
				if (manager.Disconnect(targetName))
				{
					// The timer is not stopped here. It keeps pumping events until the
					// client-disconnected event (or an error) arrives, so that final event is
					// still delivered.
					_waitForClientDisconnectedToStopTimer	= true;
				}
				else
				{
					status									= CommunicationReturnStatus.DisconnectionFailed;
					_dispatcherTimerForCheckingTransferManagerEvents.Stop();
				}
			}

			// Protection state is reset even when the disconnect fails or the target was not
			// connected.
			_isProtected											= false;

			return status;
		}

		/// <summary>
		/// Creates the file containing the network settings.
		/// </summary>
		/// <param name="settingList"></param>
		/// <returns></returns>
		public bool CreateNetworkSettingsFile(List<Dictionary<string, object>> settingList)
		{
			return TransferManagerInstanceProvider.TransferManager.CreateNetworkSettingsFile(settingList);
		}

		/// <summary>
		///  Disconnect the target.
		/// </summary>
		/// <param name="brandName">Specifies the brand name of the software installed on the target device.  </param>
		/// <param name="targetName">Specifies the target name.</param>
		/// <returns>it returns true on success, otherwise false.</returns>
		[CoverageExcludeAttribute("Cant mock legacy installer.")]
		public CommunicationReturnStatus DisconnectLegacyTarget(string brandName, string targetName)
		{
			LegacyInstaller		installer	= TransferManagerInstanceProvider.GetLegacyInstaller(brandName, TargetModelsHelper.GetTargetOS(TargetModelsHelper.GetTargetModel(targetName)), targetName);
			installer.TransferSwitchProgressEvent	-= OnInstallerTransferSwitchProgressEvent;
			installer.DisconnectTarget();
			TransferManagerInstanceProvider.DeleteLegacyInstaller();

			_isProtected		= false;

			return CommunicationReturnStatus.Successful;
		}

		/// <summary>
		///  Export the runtime data.
		/// </summary>
		/// <param name="targetName"> The target name to download the runtime data within. </param>
		/// <returns> true on success, otherwise false. </returns>
		public List<CommunicationInformation> ExportRuntimeData(string targetName)
		{
			List<CommunicationInformation>	result		= new List<CommunicationInformation>();
			
			ITransferManager					transferManager	= TransferManagerInstanceProvider.TransferManager;
			if (transferManager != null)
			{
				List<TransferManagerInterface.CommunicationInformation>		resultList	= transferManager.ExportRuntimeData(targetName);

				foreach (TransferManagerInterface.CommunicationInformation resultEntry in resultList)
				{
					// Only entries with ERRORENCODINGDATA are reported, so an empty list means the
					// export produced no encoding errors.
					if (resultEntry.Status == CommunicationStatus.ERRORENCODINGDATA)
					{
						result.Add(new CommunicationInformation(CommunicationReturnStatus.ExportFailed, resultEntry.Informations));
					}
				}
			}

			return result;
		}

		/// <summary>
		///  Try to have a connection with the target.
		/// </summary>
		/// <param name="targetIPAddress"> Specifies the IP Address of the target device.</param>
		/// <param name="targetName">Specifies the name of the target HMI.</param>
		/// <param name="targetBuildPath">Specifies the path of the build folder which contains the Application "SimpleHMICE" and "ZallanexImaging".</param>
		/// <param name="brandName"> Specifies the brand name of the software installed on the target device.  </param>
		/// <returns>return true in case of success, otherwise return false.</returns>
		public CommunicationInformation PollConnectHmiTarget(IPAddress targetIPAddress, string targetName, string targetBuildPath, string brandName)
		{
			ushort						iCounter	= 0;
			CommunicationInformation	result		= new CommunicationInformation(CommunicationReturnStatus.ConnectionFailed, null);
			// Retries continue only while the status is ConnectionFailed. The counter is checked
			// with <=, so there are up to POLLNUMTRIES + 1 attempts (16), with a POLLWAIT pause
			// after each failure: about 16 * 1.5 s = 24 s at most, plus the connect time.
			while (result.Status == CommunicationReturnStatus.ConnectionFailed && iCounter <= POLLNUMTRIES)
			{
				Func<object>	function = () => ConnectHmiTarget(targetIPAddress, targetName, targetBuildPath, brandName, true);
				// Without a WPF application there is no dispatcher, so the loop stops and returns
				// ConnectionFailed.
				if (Application.Current == null)
				{
					break;
				}
				// ConnectHmiTarget starts a DispatcherTimer, so it is run on the UI dispatcher.
				// This method itself should be called off the UI thread, because Thread.Sleep
				// blocks the calling thread.
				result	= (CommunicationInformation)Application.Current.Dispatcher.Invoke(function);
				if (result.Status == CommunicationReturnStatus.ConnectionFailed)
				{
					Thread.Sleep(POLLWAIT);
					iCounter++;
				}
			}

			return result;
		}

		/// <summary>
		///  Prepare the target for an incoming update.
		/// </summary>
		/// <param name="targetName">The target name where the software should be updated. </param>
		/// <returns>return true on success, otherwise false.</returns>
		public List<CommunicationInformation> PrepareUpdate(string targetName, bool updateSystem)
		{
			List<CommunicationInformation>			result			= new List<CommunicationInformation>();
			
			ITransferManager					transferManager	= TransferManagerInstanceProvider.TransferManager;
			if (transferManager != null)
			{
				List<TransferManagerInterface.CommunicationInformation>		resultList		= transferManager.PrepareUpdate(targetName, updateSystem);
				foreach (TransferManagerInterface.CommunicationInformation resultEntry in resultList)
				{
					// Statuses are mapped by enum name, ignoring case. A name with no match in
					// CommunicationReturnStatus is still added, carrying the default value of that
					// enum.
					Enum.TryParse(resultEntry.Status.ToString(), true, out CommunicationReturnStatus status);

					result.Add(new CommunicationInformation(status, resultEntry.Informations));
				}
			}

			return result;
		}

		/// <summary>
		/// Switch the legacy target.
		/// </summary>
		/// <param name="targetBuildPath">Specifies the path of the build folder which contains the Application "SimpleHMICE" and "ZallanexImaging".</param>
		/// <param name="brandName">Specifies the brand name of the software installed on the target device.</param>
		/// <param name="targetName">Specifies the name of the target HMI.</param>
		/// <returns>Returns true on success, otherwise false.</returns>
		[CoverageExcludeAttribute("Needs legacy installer.")]
		public CommunicationReturnStatus SwitchLegacyTarget(string targetBuildPath, string brandName, string targetName)
		{
			CommunicationReturnStatus			returnStatus	= CommunicationReturnStatus.UpdateFailed;
			
			LegacyInstaller		installer		= TransferManagerInstanceProvider.GetLegacyInstaller(brandName, TargetModelsHelper.GetTargetOS(TargetModelsHelper.GetTargetModel(targetName)), targetName);
			// Unlisted installer results keep UpdateFailed. In every case the core and the legacy
			// installer are released afterwards.
			switch (installer.SwitchSystem())
			{
				case 0:		// Switch is successful
				{
					returnStatus	= CommunicationReturnStatus.Successful;
					break;
				}
				case 1:		// Switch is not valid.
				case 2:
				{
					returnStatus	= CommunicationReturnStatus.SwitchFailed;
					break;
				}
				case 6:		// Invalid Logon
				{
					returnStatus	= CommunicationReturnStatus.AuthenticationFailed;
					break;
				}
				case 3:		// Target model is invalid.
				{
					returnStatus	= CommunicationReturnStatus.InvalidTargetModel;
					break;
				}
				case 153:	// Invalid memory size
				{
					returnStatus	= CommunicationReturnStatus.InvalidDRAMSize;
					break;
				}
				case 8:		// Invalid HW revision.
				{
					returnStatus	= CommunicationReturnStatus.InvalidHWRev;
					break;
				}
			}
			TransferManagerInstanceProvider.TransferCore	=	null;
			TransferManagerInstanceProvider.DeleteLegacyInstaller();

			return returnStatus;
		}

		/// <summary>
		/// Unprotect the target.
		/// </summary>
		/// <param name="userName">Specifies the username.</param>
		/// <param name="password">Specifies the password.</param>
		/// <param name="logOnRequired">Specifies whether the logon is needed.</param>
		/// <param name="brandName">Specifies the brand name.</param>
		/// <param name="targetName">Specifies the target name.</param>
		/// <param name="runningLegacy">Specifies whether the target is running legacy transfer.</param>
		/// <param name="securityVersionCheck">Specifies the target security version.</param>
		/// <returns></returns>
		[CoverageExcludeAttribute("Needs legacy installer, _core is null.")]
		public CommunicationReturnStatus UnprotectTarget(string userName, SecureString password, bool logOnRequired, string brandName, string targetName, bool runningLegacy, SecurityVersions securityVersionCheck)
		{
			CommunicationReturnStatus		status	= CommunicationReturnStatus.AuthenticationFailed;

			if (!runningLegacy && !string.IsNullOrEmpty(targetName))
			{
				ITransferManager	transferManager	= TransferManagerInstanceProvider.TransferManager;
				if (transferManager != null && transferManager.IsConnected(targetName))
				{
					// When logon is required, an empty user name is rejected locally without
					// contacting the target.
					if ((logOnRequired == true) && (string.IsNullOrEmpty(userName)))
					{
						status	= CommunicationReturnStatus.InvalidUsername;
					}
					else
					{
						string	passwordEncodedString	= string.Empty;

						// Prepare the password
						switch (securityVersionCheck)
						{
							case SecurityVersions.Version10:
							case SecurityVersions.Version13:
							{
								passwordEncodedString = SecurityHelper.HashSecureStringOld(password);
								break;
							}
							case SecurityVersions.Version21:
							case SecurityVersions.Version22:
							case SecurityVersions.Version23:
							case SecurityVersions.Version24:
							{
								passwordEncodedString = SecurityHelper.HashSecureString(password);
								break;
							}
						}

						CommunicationStatus		communicationStatus	= CommunicationStatus.ROLLBACKERROR;
						// With a security version outside the listed cases, the encoded string
						// stays empty and is still sent to the target. Only a "-" result skips the
						// call, which then maps ROLLBACKERROR to AuthenticationFailed.
						if (passwordEncodedString != "-")
						{
							communicationStatus = transferManager.UnprotectTarget(userName, passwordEncodedString, logOnRequired, brandName, targetName);
						}

						switch (communicationStatus)
						{
							case CommunicationStatus.INVALIDLOGON:
							{
								status	= CommunicationReturnStatus.InvalidPassword;
								break;
							}
							case CommunicationStatus.INVALIDUSER:
							{
								status	= CommunicationReturnStatus.InvalidUsername;
								break;
							}
							#region Inititalize the sequence to deploy the application on the target
							case CommunicationStatus.SUCCESSFUL:
							{
								status	= CommunicationReturnStatus.Successful;
								break;
							}
							case CommunicationStatus.READONLYTARGET:
							{
								status	= CommunicationReturnStatus.TransferInvalidSecurity;
								break;
							}
							default:
							{
								status	= CommunicationReturnStatus.AuthenticationFailed;
								break;
							}
								#endregion
						}
					}
				}

				// For the non-legacy path, a target that is not connected, or a missing transfer
				// manager, returns AuthenticationFailed.
				return status;
			}
			// Running in legacy mode, so this is not a build request and
			// target name is null.
			LegacyInstaller					installer		= TransferManagerInstanceProvider.GetLegacyInstaller(brandName, TargetModelsHelper.GetTargetOS(TargetModelsHelper.GetTargetModel(targetName)), targetName);
			switch (installer.UnprotectTarget(userName, password, logOnRequired))
			{
				case 1:
				case 2:
					status = CommunicationReturnStatus.AuthenticationFailed;
					break;
				#region In case the username is invalid
				case 5:
				{
					status	= CommunicationReturnStatus.InvalidUsername;
					break;
				}
				#endregion
				#region In case the password is invalid
				case 6:
				{
					status	= CommunicationReturnStatus.InvalidPassword;
					break;
				}
				#endregion
				#region Initialize the sequence to deploy the application on the target
				case 0:
				{
					status	= CommunicationReturnStatus.Successful;
					break;
				}
					#endregion
			}

			return status;
		}

		/// <summary>
		///  Update the target with a new application.
		/// </summary>
		/// <param name="targetName">The target name where the software should be updated.</param>
		/// <param name="applicationPath">The path where the upload should be done.</param>
		/// <returns>return true on success, otherwise false.</returns>
		public CommunicationReturnStatus UpdateHmiTarget(string targetName, string applicationPath, List <KeyValuePair<string,string>> response)
		{
			TransferTypes	transferType				= DownloadExtensions.TransferType(_domainLayer);
			// In file-system-only mode the transfer manager raises no deploy events, so start and
			// end are raised here around the Update call.
			if (transferType == TransferTypes.FileSystemOnly && TransferDeployStartedEvent != null)
			{
				TransferDeployStartedEvent(this, new CommunicationEventArgs
				{
					TargetName			= targetName,
					TransferProgress	= _deployStartValue,
					ErrorMessage		= string.Empty,
					Type				= "app"
				});
			}

			List<KeyValuePair<TransferManagerInterface.RuntimeData, TransferManagerInterface.TransferAction>>		runtimeOptions = new List<KeyValuePair<RuntimeData, TransferAction>>();
			if (response.Count > 0)
			{
				foreach (KeyValuePair<string, string> kvp in response)
				{
					// Keys and values that do not parse fall back to the default enum member and
					// are still passed on to Update.
					Enum.TryParse(kvp.Key, true, out RuntimeData runtime);
					Enum.TryParse(kvp.Value, true, out TransferAction action);

					runtimeOptions.Add(new KeyValuePair<RuntimeData, TransferAction>(runtime, action));
				}
			}
			// Request to upload the project to the target.
			ITransferManager		transferManager	= TransferManagerInstanceProvider.TransferManager;
			if (transferManager != null && transferManager.Update(targetName, "HMI", applicationPath, runtimeOptions))
			{
				if (transferType == TransferTypes.FileSystemOnly && TransferDeployEndedEvent != null)
				{
					TransferDeployEndedEvent(this, new CommunicationEventArgs
					{
						TargetName			= targetName,
						TransferProgress	= _deploySuccessValue,
						ErrorMessage		= string.Empty,
						Type				= "app"
					});
				}

				return CommunicationReturnStatus.Successful;
			}

			return CommunicationReturnStatus.UpdateFailed;
		}

		/// <summary>
		///  Create an upload for the target.
		/// </summary>
		/// <param name="targetName">The target name to create the upload. </param>
		/// <returns> true on success, otherwise false. </returns>
		public CommunicationReturnStatus UploadHmiProject(string targetName)
		{
			return CommunicationReturnStatus.Successful;
		}

		#endregion

		private void OnInstallerTransferSwitchProgressEvent(object sender, Bellero.Modules.Download.Events.CommunicationEventArgs e)
		{
			TransferSwitchProgressEvent?.Invoke(sender, e);
		}

		#region Communication Events

		private void _clientDisconnectedEvent(object sender, TargetEventArgs e)
		{
			if (_waitForClientDisconnectedToStopTimer)
			{
				_waitForClientDisconnectedToStopTimer	= false;
				_dispatcherTimerForCheckingTransferManagerEvents.Stop();
			}

			if (ClientDisconnectedEvent != null)
			{
				ClientDisconnectedEvent(this, new CommunicationEventArgs
				{
					TargetName			= e.TargetName,
					TransferProgress	= _downloadAndDeployFailureValue,
					ErrorMessage		= "Disconnected",
					Type				= e.Type
				});
			}
		}

		private void _transferConnectionLostEvent(object sender, TargetEventArgs e)
		{
			if (TransferConnectionLostEvent != null)
			{
				TransferConnectionLostEvent(this, new CommunicationEventArgs
				{
					TargetName			= e.TargetName,
					TransferProgress	= _downloadAndDeployFailureValue,
					ErrorMessage		= "Connection lost",
					Type				= e.Type
				});
			}
		}

		private void _transferDeployEndedEvent(object sender, DeploymentEndedEventArgs e)
		{
			if (_dictDeployInfoByTargetName.TryRemove(e.TargetName, out DeployTargetInfo deployTargetInfo))
			{
				deployTargetInfo.DeployTimer.Dispose();
			}

			// Deploy end is delayed by 300 ms after its progress timer is disposed. This lets a
			// tick already in flight finish before the final 100% value is sent.
			Thread.Sleep(300); 

			if (TransferDeployEndedEvent != null)
			{
				TransferDeployEndedEvent(this, new CommunicationEventArgs
				{
					TargetName			= e.TargetName,
					TransferProgress	= _deploySuccessValue,
					ErrorMessage		= string.Empty,
					Type				= e.Type
				});
			}
		}

		private void _transferDeployProgressTimerEvent(object stateInfo)
		{
			string	targetName	= (string)stateInfo;
			if (!_dictDeployInfoByTargetName.TryGetValue(targetName, out DeployTargetInfo deployTargetInfo))
			{
				return;
			}

			// Progress is the elapsed share of the estimated duration, floored. Example: 7.5 s
			// into a 30 s estimate gives floor(25) = 25. An estimate of 0 gives infinity, which is
			// >= 100, so the timer simply stops.
			double value = Math.Floor((DateTime.Now.Subtract(deployTargetInfo.StartTime).TotalSeconds / deployTargetInfo.EstimatedDurationInSeconds) * 100);
			if (value >= 100)
			{
				// The entry stays in the dictionary until the deploy ended event arrives, so
				// socket errors are still routed as deploy progress.
				deployTargetInfo.DeployTimer.Dispose();
				return;
			}

			// This checks the dictionary again because deploy end may have removed the target
			// while this tick was computing.
			if (TransferDeployProgressEvent != null && _dictDeployInfoByTargetName.ContainsKey(targetName))
			{
				TransferDeployProgressEvent(this, new CommunicationEventArgs
				{
					TargetName			= targetName,
					TransferProgress	= value,
					ErrorMessage		= string.Empty,
					Type				= _deployContentType
				});
			}
		}

		private void _transferDeployStartedEvent(object sender, DeploymentStartedEventArgs e)
		{
			if (TransferDeployStartedEvent != null)
			{
				TransferDeployStartedEvent(this, new CommunicationEventArgs
				{
					TargetName			= e.TargetName,
					TransferProgress	= _deployStartValue,
					ErrorMessage		= string.Empty,
					Type				= e.Type
				});
			}

			// The content type is shared across targets. The timer callbacks report whatever type
			// started last.
			_deployContentType	= e.Type;

			// A previous deploy timer for the same target is disposed before a new one is added,
			// so each target has at most one ticking timer.
			if (_dictDeployInfoByTargetName.TryRemove(e.TargetName, out DeployTargetInfo deployTargetInfo))
			{
				deployTargetInfo.DeployTimer.Dispose();
			}

			TimeSpan			intervalBetweenProgress		= new TimeSpan(0, 0, _deployStepIntervalSec);

			_dictDeployInfoByTargetName.TryAdd(e.TargetName, new DeployTargetInfo
				{
					DeployTimer						= new Timer(_transferDeployProgressTimerEvent, e.TargetName, intervalBetweenProgress, intervalBetweenProgress),
					EstimatedDurationInSeconds		= e.DeploymentEstimatedDurationInSeconds,
					StartTime						= DateTime.Now
				}
			);
		}

		private void _transferEndedEvent(object sender, TargetEventArgs e)
		{
			if (TransferEndedEvent != null)
			{
				TransferEndedEvent(this, new CommunicationEventArgs
				{
					TargetName			= e.TargetName,
					TransferProgress	= _downloadSuccessValue,
					ErrorMessage		= string.Empty,
					Type				= e.Type
				});
			}
		
			_deployContentType		= string.Empty;
		}

		private void _transferErrorEvent(object sender, TransferErrorEventArgs e)
		{
			// An error after a requested disconnect also ends the wait, because the
			// client-disconnected event may never come.
			if (_waitForClientDisconnectedToStopTimer)
			{
				_waitForClientDisconnectedToStopTimer	= false;
				_dispatcherTimerForCheckingTransferManagerEvents.Stop();
			}
			if (TransferErrorEvent != null)
			{
				TransferErrorEvent(this,	new CommunicationEventArgs
				{
					TargetName			= e.TargetName,
					TransferProgress	= _downloadAndDeployFailureValue,
					ErrorArgs			= e.ErrorArgs,
					ErrorMessage		= e.Error,
					Type				= e.Type,
					Description			= e.Description
				});
			}
		}

		private void _transferManagerCheckEvents(object sender, EventArgs e)
		{
			// The timer is stopped while CheckEvents runs, so a slow check cannot overlap the next
			// tick. The handlers it fires may also stop the timer.
			_dispatcherTimerForCheckingTransferManagerEvents.Stop();
			TransferManagerInstanceProvider.TransferManager?.CheckEvents();
			_dispatcherTimerForCheckingTransferManagerEvents.Interval	= new TimeSpan(0, 0, 0, 0, _checkingTransferManagerEventsIntervalMiliSec);
			_dispatcherTimerForCheckingTransferManagerEvents.Start();
		}

		private void _transferProgressEvent(object sender, DownloadProgressEventArgs e)
		{
			if (TransferProgressEvent != null)
			{
				TransferProgressEvent(this, new CommunicationEventArgs
				{
					TargetName			= e.TargetName,
					TransferProgress	= e.Progress,
					ErrorMessage		= string.Empty,
					Type				= e.Type
				});
			}
		}

		private void _transferSocketFailureEvent(object sender, SocketErrorEventArgs e)
		{
			if (TransferProgressEvent != null)
			{
				EventHandler	eventHandler	= TransferProgressEvent;
				// A target with an active deploy entry gets the failure through deploy progress
				// rather than download progress. This is only reached when a download progress
				// subscriber exists.
				if (_dictDeployInfoByTargetName.ContainsKey(e.TargetName))
				{
					eventHandler		= TransferDeployProgressEvent;
				}

				if (eventHandler != null)
				{
					eventHandler(this, new CommunicationEventArgs
					{
						TargetName			= e.TargetName,
						TransferProgress	= _downloadAndDeployFailureValue,
						ErrorMessage		= e.Error
					});
				}
			}
		}

		private void _transferStartedEvent(object sender, TargetEventArgs e)
		{
			if (TransferStartedEvent != null)
			{
				TransferStartedEvent(this, new CommunicationEventArgs
				{
					TargetName			= e.TargetName,
					TransferProgress	= _downloadStartValue,
					ErrorMessage		= string.Empty,
					Type				= e.Type
				});
			}
		}

		#endregion
		
		/// <summary>
		/// Holds the per-target deploy progress timer. The timer is stored in a struct copy, so it
		/// is disposed through the instance read out of the dictionary.
		/// </summary>
		public struct DeployTargetInfo
		{
			public Timer	DeployTimer
			{
				get;
				set;
			}

			public int	EstimatedDurationInSeconds
			{
				get;
				set;
			}

			public DateTime	StartTime
			{
				get;
				set;
			}
		}

		#region IDisposable Support

		// To detect redundant calls
		private bool disposedValue = false; 

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					// Dispose of managed state (managed objects).

					if (_dispatcherTimerForCheckingTransferManagerEvents != null)
					{
						_dispatcherTimerForCheckingTransferManagerEvents.Stop();
						_dispatcherTimerForCheckingTransferManagerEvents.Tick -= _transferManagerCheckEvents;
					}

					// Iterating the keys of a ConcurrentDictionary while removing from it does not
					// throw. Each removed timer is disposed.
					foreach (string key in _dictDeployInfoByTargetName.Keys)
					{
						if (_dictDeployInfoByTargetName.TryRemove(key, out DeployTargetInfo deployTargetInfo))
						{
							deployTargetInfo.DeployTimer.Dispose();
						}
					}

					ITransferManager	transferManager	= TransferManagerInstanceProvider.TransferManager;
					if (transferManager != null)
					{
						transferManager.DownloadProgressEvent	-= _transferProgressEvent;
						transferManager.ConnectionLostEvent		-= _transferConnectionLostEvent;
						transferManager.DeploymentStartedEvent	-= _transferDeployStartedEvent;
						transferManager.DeploymentEndedEvent	-= _transferDeployEndedEvent;
						transferManager.SocketErrorEvent		-= _transferSocketFailureEvent;
						transferManager.TransferStartedEvent	-= _transferStartedEvent;
						transferManager.TransferEndedEvent		-= _transferEndedEvent;
						transferManager.ClientDisconnectedEvent	-= _clientDisconnectedEvent;
						transferManager.TransferErrorEvent		-= _transferErrorEvent;
						// The shared transfer manager is released and cleared. Any later
						// TransferService use then sees it as null until the provider creates a
						// new one.
						transferManager.Release();
						TransferManagerInstanceProvider.TransferManager	= null;
					}
				}

				disposedValue	= true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
