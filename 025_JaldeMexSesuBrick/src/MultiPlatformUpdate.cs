/*
 * Wraps one server notification (INotificationUpdate) as an update. Its properties translate the
 * notification's raw strings and enums into SesuBrick types, and it runs the notification's
 * download as a DoWork handler. StartDownload packages the target path and hands DownloadWorker to
 * StartDownloadBase. DownloadWorker calls Download or DownloadAndExecute on the notification and
 * passes DownloadDelegate as the per-stage callback. DownloadDelegate forwards each stage to
 * DownloadProgress subscribers, can throttle, and tells the library whether to continue. The
 * cancel and abort flags, ErrorsDuringLastDownload and the last-callback timestamp are shared
 * between these methods and AbortDownload.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using FlxDotNetClient;

namespace JaldeMex.SesuBrick
{
    public class MultiPlatformUpdate : BaseUpdate, ISesuUpdate, ISesuNotification
    {
        #region private instance fields

        /// <summary>
        /// Source of every product and download value exposed here; most properties read straight
        /// through to it.
        /// </summary>
        private readonly INotificationUpdate _notificationUpdate;
        private readonly SesuConnect _connect;
        private readonly NotificationServer _server;
        /// <summary>
        /// Asked on each DOWNLOAD_PROGRESS callback; when it returns true, DownloadDelegate sleeps
        /// before returning.
        /// </summary>
        private DownloadThrottleCallback _throttleCallback;
        /// <summary>
        /// Time the previous progress callback finished; null means there is no earlier callback in
        /// the current download, so the throttle has nothing to measure from.
        /// </summary>
        private DateTime? _lastDownloadingCallbackFinishedTime = null;
        /// <summary>
        /// Optional override for ProductName; an empty string means no override is set.
        /// </summary>
        private string _productNameFromLuSettingsFile = string.Empty;

        #endregion

        #region constructors, initializers

        /// <summary>
        /// SesuConnect.RetrieveMultiPlatformUpdates creates one instance per notification update it
        /// receives.
        /// </summary>
        internal MultiPlatformUpdate(INotificationUpdate notificationUpdate, SesuConnect connect, NotificationServer server)
        {
            if (connect == null) throw new ArgumentNullException("connect");
            _connect = connect;
            _server = server;
            _notificationUpdate = notificationUpdate;
            // Initialised to an empty string so readers get "" rather than null before any
            // download has run.
            ErrorsDuringLastDownload = string.Empty;
        }

        #endregion

        #region public properties

        public string Title { get { return _notificationUpdate.Title; } }

        public string ProductCode { get { return _notificationUpdate.ProductCode; } }

        /// <summary>
        /// Write-only; the value is read back only through ProductName.
        /// </summary>
        public string ProductNameFromLuSettingsFile
        {
            set { _productNameFromLuSettingsFile = value; }
        }

        /// <summary>
        /// Prefers the override. For example, if "X" was set, the result is "X"; if nothing, null
        /// or "" was set, the server's product name is returned.
        /// </summary>
        public string ProductName
        {
            get
            {
                if (!string.IsNullOrEmpty(_productNameFromLuSettingsFile))
                {
                    return _productNameFromLuSettingsFile;
                }
                return _notificationUpdate.ProductName;
            }
        }

        /// <summary>
        /// Always the server's name, ignoring any override set through
        /// ProductNameFromLuSettingsFile.
        /// </summary>
        public string ProductNameOnServer => _notificationUpdate.ProductName;

        public string ProductDisplayName { get { return _notificationUpdate.ProductDisplayName; } }

        public string ProductVersion { get { return _notificationUpdate.ProductVersion; } }

        public string Id { get { return _notificationUpdate.ID; } }

        public string Description
        {
            get
            {
                return _notificationUpdate.Description.TrimEnd();
            }
        }

        /// <summary>
        /// Only the exact, case-sensitive string "Signed" maps to Signed; "signed", null or any
        /// other text gives NotSigned.
        /// </summary>
        public SecurityType SecurityType
        {
            get
            {
                switch (_notificationUpdate.SecurityType)
                {
                    case "Signed":
                        return SecurityType.Signed;
                    default:
                        return SecurityType.NotSigned;
                }
            }
        }

        /// <summary>
        /// On unparseable text the getter logs and returns DateTime.MinValue, which callers can
        /// test for. Only FormatException is caught. Convert.ToDateTime turns a null string into
        /// DateTime.MinValue without throwing.
        /// </summary>
        public DateTime AvailabilityDate
        {
            get
            {
                try
                {
                    // The date is parsed with the invariant culture, so the same server string
                    // parses the same way on machines with different regional settings.
                    return Convert.ToDateTime(_notificationUpdate.AvailabilityDate, CultureInfo.InvariantCulture);
                }
                catch (FormatException fe)
                {
                    Logger.Error("FormatException in AvailabilityDate, Message = " + fe.Message);
                    return new DateTime();
                }
            }
        }

        public string AdditionalInfoAddress { get { return _notificationUpdate.AdditionalInfoURL; } }

        /// <summary>
        /// Returns null when no URL is given or when the text is not an absolute URI. Relative text
        /// makes the Uri constructor throw UriFormatException, which is logged here and not
        /// rethrown.
        /// </summary>
        public Uri AdditionalInfoUri
        {
            get
            {
                Uri additionalInfoUri = null;
                if (_notificationUpdate.AdditionalInfoURL != null)
                {
                    try
                    {
                        additionalInfoUri = new Uri(_notificationUpdate.AdditionalInfoURL);
                    }
                    catch (ArgumentNullException ae)
                    {
                        Logger.Error("ArgumentNullException in AdditionalInfoUri, Message = " + ae.Message);
                        additionalInfoUri = null;
                    }
                    catch (UriFormatException ue)
                    {
                        Logger.Error("UriFormatException in AdditionalInfoUri, Message = " + ue.Message);
                        additionalInfoUri = null;
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Exception in AdditionalInfoUri, Message = " + e.Message);
                        additionalInfoUri = null;
                    }
                }
                return additionalInfoUri;
            }
        }

        /// <summary>
        /// Only Critical is passed through; Normal and any value added to NotificationSeverity
        /// later are reported as Normal.
        /// </summary>
        public SeverityType Severity
        {
            get
            {
                switch (_notificationUpdate.Severity)
                {
                    case NotificationSeverity.Critical:
                        return SeverityType.Critical;
                    case NotificationSeverity.Normal:
                        return SeverityType.Normal;
                    default:
                        return SeverityType.Normal;
                }
            }
        }

        public string DownloadAddress { get { return _notificationUpdate.DownloadURL; } }

        /// <summary>
        /// Returns null for a missing or malformed address after logging. Unlike AdditionalInfoUri,
        /// exceptions other than these two propagate to the caller.
        /// </summary>
        public Uri DownloadUri
        {
            get
            {
                try
                {
                    return new Uri(DownloadAddress);
                }
                catch (ArgumentNullException an)
                {
                    Logger.Error("ArgumentNullException in DownloadUrl, Message = " + an.Message);
                    return null;
                }
                catch (UriFormatException uf)
                {
                    Logger.Error("UriFormatException in DownloadUrl, Message = " + uf.Message);
                    return null;
                }
            }
        }

        public long DownloadSize { get { return _notificationUpdate.DownloadSize; } }

        public string AdditionalInstallInstructions { get { return _notificationUpdate.AdditionalInstallInstructions; } }

        /// <summary>
        /// Any package type not listed maps to Unknown instead of throwing.
        /// </summary>
        public UpdateType UpdateType
        {
            get
            {
                switch (_notificationUpdate.PackageType)
                {
                    case NotificationPackageType.Single:
                        return UpdateType.SingleFile;
                    case NotificationPackageType.FileSync:
                        return UpdateType.FileSync;
                    case NotificationPackageType.Manifest:
                        return UpdateType.Manifest;
                    case NotificationPackageType.WebUpdate:
                        return UpdateType.WebUpdate;
                    default:
                        return UpdateType.Unknown;
                }
            }
        }

        public DownloadThrottleCallback ThrottleCallback { get { return _throttleCallback; } set { _throttleCallback = value; } }

        #endregion

        #region download events

        /// <summary>
        /// Raised from DownloadWorker, from DownloadDelegate while the notification library
        /// downloads, and from AbortDownload. Handlers should not assume they run on the thread
        /// that called StartDownload.
        /// </summary>
        public event EventHandler<DownloadProgressEventArgs> DownloadProgress;

        #endregion

        #region public methods

        /// <summary>
        /// Nothing is started while the aborted flag is set; the caller gets LastWasAborted
        /// instead. Otherwise the proxy and the withExecute choice are forwarded with
        /// DownloadWorker as the work routine.
        /// </summary>
        public StartDownloadResult StartDownload(string targetFolderPath, string targetFileName,
            ProxyDescription proxyDescription = null, bool withExecute = false)
        {
            DownloadProperties dp = new DownloadProperties()
            {
                DownloadAddress = DownloadAddress,
                TargetFileName = targetFileName,
                TargetFolderPath = targetFolderPath
            };

            if (_downloadAborted)
                return StartDownloadResult.LastWasAborted;
            return StartDownloadBase(dp, withExecute, DownloadWorker, proxyDescription);
        }

        #endregion

        #region event workers

        /// <summary>
        /// Runs as a DoWork handler. It is static, so it recovers the update from e.Argument.
        /// Events are raised in this order: WORKER_EXCEPTION (only on failure), then WORKER_ENDING
        /// or WORKER_DOWNLOAD_CANCELLED.
        /// </summary>
        private static void DownloadWorker(object sender, DoWorkEventArgs e)
        {
            // The argument must be a DownloadContext whose Update is a MultiPlatformUpdate.
            // Otherwise the handler throws before raising any progress event.
            if (!(e.Argument is DownloadContext))
            {
                throw new ArgumentException("DownloadWorker: e.Argument is no DownloadContext");
            }
            DownloadContext context = e.Argument as DownloadContext;
            if (context == null || context.Update == null)
            {
                throw new ArgumentException("DownloadWorker: context.Update is null");
            }
            Exception exception = null;
            MultiPlatformUpdate callingUpdate = context.Update as MultiPlatformUpdate;
            if (callingUpdate == null)
            {
                throw new UnknownSesuException("callingUpdate was no MultiPlatformUpdate");
            }
            // Exceptions from the download are captured here, not rethrown, so the worker still
            // raises its closing events and detaches itself.
            try
            {
                // set time to null so that the first download progress callback comes immediately
                callingUpdate._lastDownloadingCallbackFinishedTime = null;

                if (context.WithExecute)
                {
                    // Both calls pass DownloadDelegate, so every stage reported by the library
                    // flows back into this same instance. context.Comm carries the communication
                    // settings for the transfer.
                    callingUpdate._notificationUpdate.DownloadAndExecute(context.TargetFolderPath, context.TargetFileName,
                        callingUpdate.DownloadDelegate, context.Comm);
                }
                else
                {
                    callingUpdate._notificationUpdate.Download(context.TargetFolderPath, context.TargetFileName,
                        callingUpdate.DownloadDelegate, context.Comm);
                }
            }
            catch (Exception ex)
            {
                // Exposed to callers as the text of the most recent failure.
                callingUpdate.ErrorsDuringLastDownload = "DownloadWorker: exception received, type=" + ex.GetType() + ", message=" + ex.Message;
                Logger.Error(callingUpdate.ErrorsDuringLastDownload);
                exception = ex;
            }

            // An exact type comparison: an exception derived from InvalidSignatureException does
            // not trigger the deletion.
            if (exception != null && exception.GetType() == typeof(InvalidSignatureException))
            {
                bool keepFilesWithBadSignature = SharedBrickHelpers.KeepFilesWithBadSignature();
                if (!keepFilesWithBadSignature)
                {
                    try
                    {
                        // The file at the requested target path is deleted unless the per-user
                        // registry switch says to keep it. A failure to delete is only logged.
                        var fileName = Path.Combine(context.TargetFolderPath, context.TargetFileName);
                        Logger.Info("DownloadWorker: trying to delete the downloaded file with wrong signature:" + fileName);
                        File.Delete(fileName);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("DownloadWorker: exception when trying to delete the downloaded file with wrong signature:" + ex.Message);
                    }
                }
            }

            // Both sizes are -1 because no byte counts are known at this point.
            if (exception != null)
            {
                if (callingUpdate.DownloadProgress != null)
                {
                    DownloadProgressEventArgs callArgs = new DownloadProgressEventArgs(DownloadStage.WORKER_EXCEPTION, -1, -1, exception);
                    callingUpdate.DownloadProgress(callingUpdate, callArgs);
                }
            }
            if (callingUpdate.DownloadProgress != null)
            {
                var callArgs = new DownloadProgressEventArgs(DownloadStage.WORKER_ENDING, -1, -1, null);
                // A pending cancel is reported instead of a normal ending and then cleared. The
                // clearing happens inside this subscriber check.
                if (callingUpdate._cancelDownload)
                {
                    callArgs.Stage = DownloadStage.WORKER_DOWNLOAD_CANCELLED;
                    callingUpdate._cancelDownload = false;
                }
                callingUpdate.DownloadProgress(callingUpdate, callArgs);
            }
            Logger.Info("DownloadWorker ends for update " + callingUpdate.Title);
            // Detaching the handler and clearing context.Update under StartDownloadLock keeps this
            // from interleaving with other code that takes the same lock on the shared context.
            lock (StartDownloadLock)
            {
                context.Worker.DoWork -= DownloadWorker;
                context.Update = null;
            }

        }

        /// <summary>
        /// The library calls this back for each stage. Returning Abort stops the transfer and
        /// Continue lets it go on. A null update or a mismatched ID is treated as an internal error
        /// and thrown.
        /// </summary>
        private NotificationUpdateStatus DownloadDelegate(NotificationUpdateStage stage,
                                                          long currentSize, long totalSize,
                                                          INotificationUpdate update, Exception exc)
        {
            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (update == null)
            {
                ErrorsDuringLastDownload = "DownloadDelegate: update is null";
                throw new ArgumentException(ErrorsDuringLastDownload);
            }
            if (update.ID != Id)
            {
                ErrorsDuringLastDownload = string.Format("DownloadDelegate: this.Id={0} != update.ID={1}, stage={2}, DownloadContexts.Count={3}",
                    Id, update.ID, stage, DownloadContexts.Count);

                throw new UnknownSesuException(ErrorsDuringLastDownload);
            }
            // After AbortDownload, every further callback returns Abort at once, without counting,
            // logging or raising events.
            if (_downloadAborted)
            {
                Logger.Error(string.Format("DownloadDelegate: download already aborted, Id={0}, Title={1}", Id, Title));
                return NotificationUpdateStatus.Abort;
            }
            // The counter advances on every accepted callback of any stage. Non-progress stages
            // are always logged, and a progress callback is logged only when the counter is a
            // multiple of 25, e.g. the 25th or 50th callback.
            NumDownloadProgressEvents++;
            if (stage != NotificationUpdateStage.DOWNLOAD_PROGRESS || (stage == NotificationUpdateStage.DOWNLOAD_PROGRESS && NumDownloadProgressEvents % 25 == 0))
            {
                var message = string.Format("DownloadDelegate: stage={0} for update id={1}, title={2}, currentSize={3}, totalSize={4}, exc={5}",
                                        stage, update.ID, update.Title, currentSize, totalSize, exc);
                Logger.Info(message);
            }

            // When a callback has both a DOWNLOAD_FAIL stage and an exception, the exception
            // message wins because it is assigned second.
            if (stage == NotificationUpdateStage.DOWNLOAD_FAIL)
            {
                ErrorsDuringLastDownload = "DownloadDelegate: stage was DOWNLOAD_FAIL";
            }
            if (exc != null)
            {
                ErrorsDuringLastDownload = "DownloadDelegate: exception occurred, message was " + exc.Message;
            }


            // The cast keeps the numeric value, so DownloadStage must number its stages like
            // NotificationUpdateStage.
            var stageToReport = (DownloadStage)stage;
            var eventArgs = new DownloadProgressEventArgs(stageToReport, currentSize, totalSize, exc);
            if (DownloadProgress != null)
            {
                DownloadProgress(this, eventArgs);
            }

            if (_cancelDownload)
            {
                Logger.Info("DownloadDelegate: _cancelDownload is true, stage is " + stage);
            }

            // The wait is twice the time since the previous callback finished. For example, 40.7
            // ms since then is cast to 40 before doubling, giving an 80 ms sleep, so the transfer
            // runs about a third of the time. No wait happens on the first progress callback of a
            // download.
            if (stage == NotificationUpdateStage.DOWNLOAD_PROGRESS && ThrottleCallback != null && ThrottleCallback())
            {
                if (_lastDownloadingCallbackFinishedTime.HasValue)
                {
                    var timespanFromLast = DateTime.Now - _lastDownloadingCallbackFinishedTime.Value;
                    int waitTime = (int)timespanFromLast.TotalMilliseconds * 2;
                    if (waitTime > 0)
                    {
                        System.Threading.Thread.Sleep(waitTime);
                        if (NumDownloadProgressEvents % 25 == 0)
                        {
                            Logger.Info("DownloadDelegate: last wait time for throttle in ms was " + waitTime);
                        }
                    }
                }
            }
            // Set after any sleep, so the next gap measures only the time the library spent
            // downloading between callbacks.
            _lastDownloadingCallbackFinishedTime = DateTime.Now;

            // A cancel request is obeyed at the next callback of any stage, not immediately.
            return _cancelDownload ? NotificationUpdateStatus.Abort : NotificationUpdateStatus.Continue;
        }

        /// <summary>
        /// The flag is set before notifying anyone, so a running DownloadDelegate returns Abort on
        /// its next call and StartDownload refuses new downloads. The error text and the
        /// FNC_DOWNLOAD_FAIL event happen only if someone subscribes. For example, the reason "disk
        /// full" appends a line "Reason: disk full".
        /// </summary>
        public void AbortDownload(string reason)
        {
            _downloadAborted = true;
            if (DownloadProgress != null)
            {
                var msg = "Sorry, this should not happen, but the download had to be aborted.";
                if (!string.IsNullOrEmpty(reason))
                {
                    msg += "\nReason: " + reason;
                }

                ErrorsDuringLastDownload = msg;
                var callArgs = new DownloadProgressEventArgs(DownloadStage.FNC_DOWNLOAD_FAIL, -1, -1, null);
                DownloadProgress(this, callArgs);
            }
        }
        #endregion


    }
}
