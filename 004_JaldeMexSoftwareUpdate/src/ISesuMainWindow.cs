/*
 * Lists the main window operations callers can request: showing the window and its dialogs,
 * starting downloads or installs, checking for updates again, and asking for the window handle,
 * the permission to check in the background and the preferred GUI culture.
 */
using System;
using System.Globalization;

namespace JaldeMex.SoftwareUpdate
{
    public interface ISesuMainWindow
    {
        IntPtr GetWindowHandle();
        void ShowWindow(bool setAllUpdatesToAlreadySeen);
        void UnhideTestTab();
        void ShowAbout();
        void ShowProxySettings();
        void StartDownload();
        void StartInstall(string updateId);
        void CheckAgainForUpdates();
        bool IsBackgroundCheckForUpdatesAllowed();
        CultureInfo GetPreferredGuiCulture();
        bool StartAllImplicitAllowedDownloads();
    }
}
