/*
 * Works out which license tier the application runs under by checking out named features through
 * the native license wrapper, and copies the results into the shared version manager. Each
 * validation frees and reopens a license job, updates the download, OPC and browser flags, then
 * tries the _BTPRO, _BTEXP and trial features in that order, stopping at the first Professional or
 * Expert result. The chosen feature's info fills in the version manager fields and RemainingDays.
 * Every call into the wrapper that changes or reads job state runs under one static lock, so all
 * instances take turns with the native layer.
 */
using Bellero.Main.License;
using Bellero.Shared;
using System;
using System.Configuration;
using System.Runtime.ExceptionServices;
using System.Security;
using LMBrickDotNetWrapper;
using Domain.Core.Common;
using Bellero.UI.Shared.Common;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;

namespace Bellero.Main
{
    public class BrickManager : IDisposable, IBrickManager
    {
        /// <summary>
        /// Suffixes appended to the LicensePrefix app setting to form feature names; for example,
        /// prefix "AB" with Opc gives "AB_OPC".
        /// </summary>
        const string Download = "_DOWNLOAD";
        const string Opc = "_OPC";
        const string WebBrowser = "_BROWSER";

        readonly CommonLoadBrick _commonLoadBrick;
        readonly string _meFeatureVersion;
        /// <summary>
        /// The constructor always assigns this from the FeatureVersion app setting, replacing this
        /// initial value.
        /// </summary>
        readonly string _featureVersion = "03.00";
        /// <summary>
        /// Holds the info of the feature that last decided the license state; it feeds
        /// UpdateVersionManger and RemainingDays at the end of each validation.
        /// </summary>
        FeatureInfo _featureInfo;
        /// <summary>
        /// Zero means no license job is open; FreeJob resets it to zero and InitJob fills it in.
        /// </summary>
        private uint _jobHandle;

        /// <summary>
        /// One lock object shared by every instance. Monitor locks are re-entrant, so
        /// ValidateApplicationLicenseState can call FreeJob, InitJob and LogError, which lock it
        /// again on the same thread, without deadlocking.
        /// </summary>
        static readonly object MutEx = 0;
        readonly IVersionManager _versionManager;

        public BrickManager()
        {
            _versionManager = UIServiceProvider.Instance?.Resolve<IVersionManager>();
            var productVersion = ConfigurationManager.AppSettings["ProductVersion"];
            _featureVersion = ConfigurationManager.AppSettings["FeatureVersion"];
            _meFeatureVersion = ConfigurationManager.AppSettings["MEFeatureVersion"];
            // Joins the app name and display version with a space, e.g. "App" and "1.0" give "App
            // 1.0"; both native wrappers receive this name and the product version.
            var installedAppNameWithVersion = $"{ConfigurationManager.AppSettings["InstalledAppName"]} {ConfigurationManager.AppSettings["DisplayAppVersion"]}";
            _commonLoadBrick = new CommonLoadBrick(installedAppNameWithVersion, productVersion);
            Brick = new LMBrickWrapper(installedAppNameWithVersion, productVersion);
        }

        /// <summary>
        /// Dispose(false) releases nothing, so the native objects and job are released only through
        /// Dispose or Close.
        /// </summary>
        ~BrickManager() => Dispose(false);

        public bool CyclicCheck { set; get; }

        /// <summary>
        /// Set at the end of each ValidateApplicationLicenseState from the deciding feature's
        /// ExpirationInDays; LicenseManager puts it into the trial warning text.
        /// </summary>
        public uint RemainingDays { set; get; }

        LMBrickWrapper Brick { get; }

        /// <summary>
        /// Opens a job on first use: any read while the field is zero runs InitJob first, so
        /// callers never call InitJob themselves.
        /// </summary>
        uint JobHandle
        {
            get
            {
                if (_jobHandle == 0)
                    InitJob();

                return _jobHandle;
            }
        }

        /// <summary>
        /// The attribute lets the catch below receive an AccessViolationException raised inside the
        /// native license code, which the runtime would otherwise not hand to managed catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        public LicenseState ActivateVijeoXD()
        {
            // Taken before launching, so any failure leaves the application in the state it
            // already had.
            LicenseState currentLicenseState = _versionManager.ApplicationLicenseState;
            LicenseState updatedLicenseState;
            try
            {
                // A zero result means the activation dialog finished without error; only then is
                // the license revalidated, otherwise the wrapper's error text is shown and the
                // previous state is returned.
                var result = Brick.LMLaunchLicenseManager(JobHandle, "ACTIVATE  method=web|mail|phone|portal");

                if (result == 0)
                    updatedLicenseState = ValidateApplicationLicenseState();
                else
                {
                    ShowErrorMessage(result);
                    updatedLicenseState = currentLicenseState;
                }
            }
            catch (AccessViolationException ex)
            {
                Console.WriteLine(ex);
                // Both exception paths log to the console, show the message for this fixed error
                // code and keep the current state.
                ShowErrorMessage(0x80000702);
                return currentLicenseState;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                ShowErrorMessage(0x80000702);
                return currentLicenseState;
            }
            return updatedLicenseState;
        }

        private void ShowErrorMessage(uint errorResult)
        {
            // The header becomes the dialog title and the reason becomes its text.
            this.GetErrorMessage(errorResult, out var license, out var error);
            ShowLicenseError(error, license);
        }

        public LicenseState ValidateApplicationLicenseState()
        {
            var featureInfo = new FeatureInfo();
            var vPlcFeatureInfo = new FeatureInfo();
            var licenseState = LicenseState.None;
            lock (MutEx)
            {
                // Freeing and reopening the job makes each validation start from a fresh native
                // job rather than reuse earlier checkouts.
                FreeJob();
                InitJob();

                var licensePrefix = ConfigurationManager.AppSettings["LicensePrefix"];

                var mETrialLicenseName = ConfigurationManager.AppSettings["METrailLicense"];
                // Only whether the setting exists matters here; it switches the trial check to the
                // two-feature overload below.
                var isMELicense = mETrialLicenseName != null;

                UpdateFeatures();

                // Professional tier: a non-trial _BTPRO is Professional outright. A trial _BTPRO
                // is still Professional when the browser feature reports non-trial, and Trial when
                // that lookup fails or is a trial. When the browser lookup succeeds, featureInfo
                // is overwritten, so _featureInfo holds the browser feature's info rather than
                // _BTPRO's.
                if (Brick.LMCheckoutFeature(JobHandle, $"{licensePrefix}_BTPRO", _featureVersion) == 0 && Brick.LMGetFeatureInfo(JobHandle, $"{licensePrefix}_BTPRO", ref featureInfo) == 0)
                {
                    if (!featureInfo.IsTrialLicense)
                    {
                        licenseState = LicenseState.Professional;
                    }
                    else
                    {
                        if (Brick.LMGetFeatureInfo(JobHandle, $"{licensePrefix}{WebBrowser}", ref featureInfo) == 0)
                            licenseState = featureInfo.IsTrialLicense ? LicenseState.Trial : LicenseState.Professional;
                        else
                            licenseState = LicenseState.Trial;
                    }
                    _featureInfo = featureInfo;
                }

                if (licenseState != LicenseState.Professional)
                {
                    // Expert tier, tried only when Professional was not reached. A trial _BTEXP
                    // falls back to the download feature in the same way, and in that branch
                    // _featureInfo is not replaced, so it keeps whatever the Professional check
                    // stored.
                    if (Brick.LMCheckoutFeature(JobHandle, $"{licensePrefix}_BTEXP", _featureVersion) == 0 && Brick.LMGetFeatureInfo(JobHandle, $"{licensePrefix}_BTEXP", ref vPlcFeatureInfo) == 0)
                    {
                        if (!vPlcFeatureInfo.IsTrialLicense)
                        {
                            licenseState = LicenseState.Expert;
                            _featureInfo = vPlcFeatureInfo;
                        }
                        else
                        {
                            if (Brick.LMGetFeatureInfo(JobHandle, $"{licensePrefix}{Download}", ref featureInfo) == 0)
                                licenseState = featureInfo.IsTrialLicense ? LicenseState.Trial : LicenseState.Expert;
                            else
                                licenseState = LicenseState.Trial;
                        }
                    }
                }

                // Trial features are consulted only when no paid tier was found; they can only
                // raise the state to Trial, and leave None when nothing checks out.
                if (licenseState != LicenseState.Professional && licenseState != LicenseState.Expert)
                {
                    var v3FeatureName = $@"{licensePrefix}{ConfigurationManager.AppSettings["V3FeatureKey"]}";
                    if (isMELicense)
                    {
                        UpdateTrailFeatures(licensePrefix, mETrialLicenseName);
                        OnCheckFeatureByName(v3FeatureName, mETrialLicenseName, ref licenseState);
                    }
                    else
                        OnCheckFeatureByName(v3FeatureName, ref licenseState);
                }

                // Trace: _BTPRO checks out as a trial, the browser feature reports non-trial, so
                // the state is Professional, the Expert and trial checks are skipped, and the
                // browser info reaches the version manager.
                UpdateVersionManger(_featureInfo);

                // Only _BTPRO is checked back in before the job is released.
                LMCheckInFeature();
                FreeJob();
                RemainingDays = _featureInfo.ExpirationInDays;
                return licenseState;
            }
        }

        /// <summary>
        /// Sets Trial only when the feature checks out and reports a trial; a non-trial result
        /// leaves the incoming state unchanged.
        /// </summary>
        private void OnCheckFeatureByName(string featureName, ref LicenseState licenseState)
        {
            FeatureInfo featureInfo = new FeatureInfo();
            
            if(Brick.LMCheckoutFeature(JobHandle, featureName, _featureVersion) == 0
                && Brick.LMGetFeatureInfo(JobHandle, featureName, ref featureInfo) == 0)
            {
                if (featureInfo.IsTrialLicense)
                {
                    licenseState = LicenseState.Trial;
                    _featureInfo = featureInfo;
                }
            }
        }

        /// <summary>
        /// Each feature is checked out with its own version setting. If either one is present the
        /// state becomes Trial, and the info with more days left wins; on equal days the first
        /// feature's info is kept. A feature that did not check out is compared through its freshly
        /// constructed FeatureInfo.
        /// </summary>
        private void OnCheckFeatureByName(string eOteFeatureName, string mETrialLicenseName, ref LicenseState licenseState)
        {
            bool isEotLicense = false, isMELicense = false;
            FeatureInfo eOteFeatureInfo = new FeatureInfo();
            FeatureInfo mETrailFeatureInfo = new FeatureInfo();
            if (Brick.LMCheckoutFeature(JobHandle, eOteFeatureName, _featureVersion) == 0)
            {
                isEotLicense = Brick.LMGetFeatureInfo(JobHandle, eOteFeatureName, ref eOteFeatureInfo) == 0;
            }
            if (Brick.LMCheckoutFeature(JobHandle, mETrialLicenseName, _meFeatureVersion) == 0)
            {
                isMELicense = Brick.LMGetFeatureInfo(JobHandle, mETrialLicenseName, ref mETrailFeatureInfo) == 0;
            }
            if (isEotLicense || isMELicense)
            {
                licenseState = LicenseState.Trial;
                _featureInfo = mETrailFeatureInfo.ExpirationInDays > eOteFeatureInfo.ExpirationInDays ? mETrailFeatureInfo : eOteFeatureInfo;
            }
        }

        private void UpdateTrailFeatures(string licensePrefix, string mETrialLicenseName)
        {
            UpdateTrialFeature(licensePrefix, mETrialLicenseName, Opc);
            UpdateTrialFeature(licensePrefix, mETrialLicenseName, WebBrowser);
        }

        /// <summary>
        /// Changes nothing when the prefix-based feature checks out, since UpdateFeatures has
        /// already handled it. Otherwise a successful trial license checkout turns on the matching
        /// flag; suffixes other than Opc and WebBrowser have no effect.
        /// </summary>
        private void UpdateTrialFeature(string licensePrefix, string mETrialLicenseName, string featureSuffix)
        {
            if (Brick.LMCheckoutFeature(JobHandle, $@"{licensePrefix}{featureSuffix}", _featureVersion) == 0)
                return;

            if (Brick.LMCheckoutFeature(JobHandle, mETrialLicenseName, _meFeatureVersion) != 0)
                return;

            if (featureSuffix.Equals(Opc, StringComparison.OrdinalIgnoreCase))
            {
                _versionManager.IsOpc = true;
                return;
            }
            if (featureSuffix.Equals(WebBrowser, StringComparison.OrdinalIgnoreCase))
            {
                _versionManager.IsWebBrowser = true;
            }
        }

        /// <summary>
        /// Returns the wrapper's success flag; header and reason come straight from the wrapper.
        /// </summary>
        public bool GetErrorMessage(uint id, out string header, out string reason)
        {
            bool success;
            lock (MutEx)
            {
                success = Brick.LMGetErrorMessage(id, out header, out reason);
            }

            return success;
        }

        /// <summary>
        /// Logs even when no message was found for the code, writing header and reason on separate
        /// lines.
        /// </summary>
        public void LogError(uint err)
        {
            this.GetErrorMessage(err, out string header, out string reason);
            this.LogMessage(header + "\n" + reason);
        }

        public void LogMessage(string message)
        {
            lock (MutEx)
            {
                // Goes through the wrapper's event reporting with zero for every numeric argument.
                Brick.LMReportEvent(0, 0, 0, message);
            }
        }

        /// <summary>
        /// For each of the download, OPC and browser features: a failed checkout clears the flag,
        /// and a checkout whose info lookup returns zero sets it. A checkout that succeeds but
        /// whose info lookup fails leaves the flag as it was.
        /// </summary>
        private void UpdateFeatures()
        {
            uint err;
            var featureInfo = new FeatureInfo();
            var licensePrefix = ConfigurationManager.AppSettings["LicensePrefix"];

            if (Brick.LMCheckoutFeature(JobHandle, $"{licensePrefix}{Download}", _featureVersion) == 0)
            {
                err = Brick.LMGetFeatureInfo(JobHandle, $"{licensePrefix}{Download}", ref featureInfo);
                Brick.LMGetErrorMessage(err, out var s, out var s1);
                if (err == 0)
                {
                    _versionManager.IsDownload = true;
                }
            }
            else
            {
                _versionManager.IsDownload = false;
            }

            if (Brick.LMCheckoutFeature(JobHandle, $"{licensePrefix}{Opc}", _featureVersion) == 0)
            {
                err = Brick.LMGetFeatureInfo(JobHandle, $"{licensePrefix}{Opc}", ref featureInfo);
                Brick.LMGetErrorMessage(err, out var s, out var s1);
                if (err == 0)
                {
                    _versionManager.IsOpc = true;
                }
            }
            else
            {
                _versionManager.IsOpc = false;
            }

            if (Brick.LMCheckoutFeature(JobHandle, $"{licensePrefix}{WebBrowser}", _featureVersion) == 0)
            {
                err = Brick.LMGetFeatureInfo(JobHandle, $"{licensePrefix}{WebBrowser}", ref featureInfo);
                Brick.LMGetErrorMessage(err, out var s, out var s1);
                if (err == 0)
                {
                    _versionManager.IsWebBrowser = true;
                    return;
                }
            }
            else
            {
                _versionManager.IsWebBrowser = false;
            }
        }

        public void Close() => Dispose();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose releases the native objects; the finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _Close();
            }
        }

        /// <summary>
        /// Returns without showing anything if no dialog service is registered, and falls back to
        /// the localized LICENSE_ERROR title when none was given.
        /// </summary>
        private static void ShowLicenseError(string msg, string title)
        {
            var messageService = UIServiceProvider.Instance?.Resolve<IMessageDialogService>();
            if (messageService is null)
            {
                return;
            }

            if (string.IsNullOrEmpty(title))
            {
                title = WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(LocalizationTextProvider.ComposeFullPath("Bellero.Main.Localization", "LICENSE_ERROR"));
            }

            var messageDialogInfo = new MessageDialogInfo()
            {
                Caption = msg,
                DialogButtons = MessageDialogButtonGroup.OK,
                Image = MessageDialogImage.Stop,
                Title = title
            };

            messageService.ShowMessageDialog(messageDialogInfo, new MessageDialogOptions(), null);
        }

        private void _Close()
        {
            lock (MutEx)
            {
                // Runs under the shared lock so no validation can use the wrapper while it is torn
                // down.
                _commonLoadBrick?.Dispose();
                Brick.Dispose();
                FreeJob();
            }
        }

        /// <summary>
        /// Passes the current handle to the wrapper even when it is already zero, always resets it,
        /// and only logs a non-zero result.
        /// </summary>
        private void FreeJob()
        {
            lock (MutEx)
            {
                var retValue = Brick.LMFreeJob(_jobHandle);
                _jobHandle = 0;
                if (retValue != 0)
                    LogError(retValue);
            }
        }

        /// <summary>
        /// Returns early when a job is already open, which makes repeated calls from JobHandle and
        /// ValidateApplicationLicenseState harmless.
        /// </summary>
        private void InitJob()
        {
            lock (MutEx)
            {
                if (_jobHandle != 0)
                    return;

                var callbackHandlerStruct = new CallbackHandlerStruct();
                var retValue = Brick.LMInitJob(out var jobHandle, ref callbackHandlerStruct);
                if (retValue != 0)
                    LogError(retValue);

                // When the first job opens and LMActivateTrialLicense returns zero, that job is
                // freed and a second one is opened with extra arguments. The handle from whichever
                // call ran last is stored.
                if (retValue == 0 && Brick.LMActivateTrialLicense(jobHandle) == 0)
                {
                    Brick.LMFreeJob(jobHandle);
                    retValue = Brick.LMInitJob(out jobHandle, ref callbackHandlerStruct, string.Empty, 0x10015);
                    if (retValue != 0)
                        LogError(retValue);
                }
                _jobHandle = jobHandle;
            }
        }

        private void LMCheckInFeature()
        {
            var licensePrefix = ConfigurationManager.AppSettings["LicensePrefix"];
            Brick.LMCheckinFeature(JobHandle, $"{licensePrefix}_BTPRO");
        }

        /// <summary>
        /// Issuer fills both CompanyName and Issuer, the user e-mail becomes UserName, and
        /// IsTSLicense becomes LicensedVersion.
        /// </summary>
        private void UpdateVersionManger(FeatureInfo fi)
        {
            _versionManager.CompanyName = fi.Issuer;
            _versionManager.Issuer = fi.Issuer;
            _versionManager.PartNumber = fi.PartNumber;
            _versionManager.UserName = fi.UserEmail;
            _versionManager.LicensedVersion = fi.IsTSLicense;
            _versionManager.PartNumber = fi.PartNumber;
        }
    }
}
