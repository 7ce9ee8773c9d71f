namespace JaldeMex.SoftwareUpdate.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strings of the update windows, read from Resources.resx (and its culture variants).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("JaldeMex.SoftwareUpdate.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ErrorMessage_ApplicationStoppedWorkingTitle
        {
            get { return ResourceManager.GetString("ErrorMessage_ApplicationStoppedWorkingTitle", resourceCulture); }
        }

        internal static string ErrorMessage_InstallErrorDialogDescription
        {
            get { return ResourceManager.GetString("ErrorMessage_InstallErrorDialogDescription", resourceCulture); }
        }

        internal static string ErrorMessage_NotEnoughDiskSpaceDescription
        {
            get { return ResourceManager.GetString("ErrorMessage_NotEnoughDiskSpaceDescription", resourceCulture); }
        }

        internal static string ErrorMessage_OpenInFolderSolution
        {
            get { return ResourceManager.GetString("ErrorMessage_OpenInFolderSolution", resourceCulture); }
        }

        internal static string ErrorMessage_ProblemDuringIntegrityCheckDescription
        {
            get { return ResourceManager.GetString("ErrorMessage_ProblemDuringIntegrityCheckDescription", resourceCulture); }
        }

        internal static string ErrorMessage_ProblemDuringIntegrityCheckDescription2
        {
            get { return ResourceManager.GetString("ErrorMessage_ProblemDuringIntegrityCheckDescription2", resourceCulture); }
        }

        internal static string ErrorMessage_ProblemDuringIntegrityCheckSolution1
        {
            get { return ResourceManager.GetString("ErrorMessage_ProblemDuringIntegrityCheckSolution1", resourceCulture); }
        }

        internal static string ErrorMessage_ProblemDuringIntegrityCheckSolution2
        {
            get { return ResourceManager.GetString("ErrorMessage_ProblemDuringIntegrityCheckSolution2", resourceCulture); }
        }

        internal static string ErrorMessage_ProblemDuringIntegrityCheckTitle
        {
            get { return ResourceManager.GetString("ErrorMessage_ProblemDuringIntegrityCheckTitle", resourceCulture); }
        }

        internal static string ErrorMessage_UrlCantBeDisplayedErrorDescription
        {
            get { return ResourceManager.GetString("ErrorMessage_UrlCantBeDisplayedErrorDescription", resourceCulture); }
        }

        internal static string ErrorMessage_UrlCantBeDisplayedErrorTitle
        {
            get { return ResourceManager.GetString("ErrorMessage_UrlCantBeDisplayedErrorTitle", resourceCulture); }
        }

        internal static string ErrorMessage_ValidateDownloadErrorDescription
        {
            get { return ResourceManager.GetString("ErrorMessage_ValidateDownloadErrorDescription", resourceCulture); }
        }

        internal static string General_CheckAgainLater
        {
            get { return ResourceManager.GetString("General_CheckAgainLater", resourceCulture); }
        }

        internal static string General_Close
        {
            get { return ResourceManager.GetString("General_Close", resourceCulture); }
        }

        internal static string General_No
        {
            get { return ResourceManager.GetString("General_No", resourceCulture); }
        }

        internal static string General_PossibleRootCause
        {
            get { return ResourceManager.GetString("General_PossibleRootCause", resourceCulture); }
        }

        internal static string General_PossibleSolutionWithColon
        {
            get { return ResourceManager.GetString("General_PossibleSolutionWithColon", resourceCulture); }
        }

        internal static string General_PossibleSolutionsWithColon
        {
            get { return ResourceManager.GetString("General_PossibleSolutionsWithColon", resourceCulture); }
        }

        internal static string General_RestartSession
        {
            get { return ResourceManager.GetString("General_RestartSession", resourceCulture); }
        }

        internal static string General_SesuProductName
        {
            get { return ResourceManager.GetString("General_SesuProductName", resourceCulture); }
        }

        internal static string General_Yes
        {
            get { return ResourceManager.GetString("General_Yes", resourceCulture); }
        }

        internal static string PopupManager_CheckAgainForUpdates
        {
            get { return ResourceManager.GetString("PopupManager_CheckAgainForUpdates", resourceCulture); }
        }

        internal static string PopupManager_CriticalUpdateAvailable
        {
            get { return ResourceManager.GetString("PopupManager_CriticalUpdateAvailable", resourceCulture); }
        }

        internal static string PopupManager_CriticalUpdateReadyToBeInstalled
        {
            get { return ResourceManager.GetString("PopupManager_CriticalUpdateReadyToBeInstalled", resourceCulture); }
        }

        internal static string PopupManager_CriticalUpdatesAvailable
        {
            get { return ResourceManager.GetString("PopupManager_CriticalUpdatesAvailable", resourceCulture); }
        }

        internal static string PopupManager_CriticalUpdatesReadyToBeInstalled
        {
            get { return ResourceManager.GetString("PopupManager_CriticalUpdatesReadyToBeInstalled", resourceCulture); }
        }

        internal static string PopupManager_NewCriticalUpdateAvailable
        {
            get { return ResourceManager.GetString("PopupManager_NewCriticalUpdateAvailable", resourceCulture); }
        }

        internal static string PopupManager_NewCriticalUpdateReadyToBeInstalled
        {
            get { return ResourceManager.GetString("PopupManager_NewCriticalUpdateReadyToBeInstalled", resourceCulture); }
        }

        internal static string PopupManager_NewCriticalUpdatesAvailable
        {
            get { return ResourceManager.GetString("PopupManager_NewCriticalUpdatesAvailable", resourceCulture); }
        }

        internal static string PopupManager_NewCriticalUpdatesReadyToBeInstalled
        {
            get { return ResourceManager.GetString("PopupManager_NewCriticalUpdatesReadyToBeInstalled", resourceCulture); }
        }

        internal static string PopupManager_NewNormalUpdateAvailable
        {
            get { return ResourceManager.GetString("PopupManager_NewNormalUpdateAvailable", resourceCulture); }
        }

        internal static string PopupManager_NewNormalUpdateReadyToBeInstalled
        {
            get { return ResourceManager.GetString("PopupManager_NewNormalUpdateReadyToBeInstalled", resourceCulture); }
        }

        internal static string PopupManager_NewNormalUpdatesAvailable
        {
            get { return ResourceManager.GetString("PopupManager_NewNormalUpdatesAvailable", resourceCulture); }
        }

        internal static string PopupManager_NewNormalUpdatesReadyToBeInstalled
        {
            get { return ResourceManager.GetString("PopupManager_NewNormalUpdatesReadyToBeInstalled", resourceCulture); }
        }

        internal static string QuestionMessage_All
        {
            get { return ResourceManager.GetString("QuestionMessage_All", resourceCulture); }
        }

        internal static string QuestionMessage_CancelDownload
        {
            get { return ResourceManager.GetString("QuestionMessage_CancelDownload", resourceCulture); }
        }

        internal static string QuestionMessage_CancelDownloadQuestion
        {
            get { return ResourceManager.GetString("QuestionMessage_CancelDownloadQuestion", resourceCulture); }
        }

        internal static string QuestionMessage_KeepFiles
        {
            get { return ResourceManager.GetString("QuestionMessage_KeepFiles", resourceCulture); }
        }

        internal static string QuestionMessage_KeepFilesQuestion
        {
            get { return ResourceManager.GetString("QuestionMessage_KeepFilesQuestion", resourceCulture); }
        }

        internal static string QuestionMessage_StopAllQuestion
        {
            get { return ResourceManager.GetString("QuestionMessage_StopAllQuestion", resourceCulture); }
        }

        internal static string QuestionMessage_ThisOne
        {
            get { return ResourceManager.GetString("QuestionMessage_ThisOne", resourceCulture); }
        }

        internal static string SettingsTab_Download
        {
            get { return ResourceManager.GetString("SettingsTab_Download", resourceCulture); }
        }

        internal static string SettingsTab_DownloadBehaviour
        {
            get { return ResourceManager.GetString("SettingsTab_DownloadBehaviour", resourceCulture); }
        }

        internal static string SettingsTab_Language
        {
            get { return ResourceManager.GetString("SettingsTab_Language", resourceCulture); }
        }

        internal static string SettingsTab_Notification
        {
            get { return ResourceManager.GetString("SettingsTab_Notification", resourceCulture); }
        }

        internal static string Systray_About
        {
            get { return ResourceManager.GetString("Systray_About", resourceCulture); }
        }

        internal static string Systray_CriticalUpdatesAvailable
        {
            get { return ResourceManager.GetString("Systray_CriticalUpdatesAvailable", resourceCulture); }
        }

        internal static string Systray_DownloadsStartedInTheBackground
        {
            get { return ResourceManager.GetString("Systray_DownloadsStartedInTheBackground", resourceCulture); }
        }

        internal static string Systray_ShowDetails
        {
            get { return ResourceManager.GetString("Systray_ShowDetails", resourceCulture); }
        }

        internal static string Systray_UpdatesAvailable
        {
            get { return ResourceManager.GetString("Systray_UpdatesAvailable", resourceCulture); }
        }

        internal static string UpdatesTab_StopDownload
        {
            get { return ResourceManager.GetString("UpdatesTab_StopDownload", resourceCulture); }
        }

        internal static string ValidationRule_NumericValue
        {
            get { return ResourceManager.GetString("ValidationRule_NumericValue", resourceCulture); }
        }

        internal static string WarningMessage_MinimumDiskSpaceRuleViolatedDescription
        {
            get { return ResourceManager.GetString("WarningMessage_MinimumDiskSpaceRuleViolatedDescription", resourceCulture); }
        }

        internal static string WarningMessage_ProblemDuringDownload
        {
            get { return ResourceManager.GetString("WarningMessage_ProblemDuringDownload", resourceCulture); }
        }
    }
}
