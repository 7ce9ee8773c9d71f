/*
 * Implements ISesuMainWindow without a real window: most operations do nothing, background checks
 * are always allowed, and the GUI culture follows CurrentLanguage.
 * StartAllImplicitAllowedDownloads runs a BackgroundWorker that sets a flag, waits 300 ms and then
 * calls the optional FinalizeDownload callback on the worker thread. Callers read and clear that
 * flag through GetAndResetDownloadWasStartedFlag to see whether a download was triggered.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace JaldeMex.SoftwareUpdate
{
    public class MockupSesuMainWindow : ISesuMainWindow
    {
        /// <summary>
        /// Set on the worker thread and read and cleared by GetAndResetDownloadWasStartedFlag with
        /// no lock between them.
        /// </summary>
        private bool _downloadWasStarted = false;
        private readonly BackgroundWorker DownloadWorker = new BackgroundWorker();

        /// <summary>
        /// Called from the worker thread after the delay; if it is null, nothing is called.
        /// </summary>
        public Action FinalizeDownload;
        
        public MockupSesuMainWindow()
        {
            DownloadWorker.DoWork += HandlerDownloadWorkerDoWork;
        }

        #region Implementation of ISesuMainWindow

        public IntPtr GetWindowHandle()
        {
            return IntPtr.Zero;
        }

        public void ShowWindow(bool setAllUpdatesToAlreadySeen)
        {
        }

        public void UnhideTestTab()
        {
        }

        public void ShowAbout()
        {
        }

        public void ShowProxySettings()
        {
        }

        public void StartDownload()
        {
        }

        public void StartInstall(string updateId)
        {
        }

        public void CheckAgainForUpdates()
        {
        }

        public bool IsBackgroundCheckForUpdatesAllowed()
        {
            return true;
        }

        public CultureInfo GetPreferredGuiCulture()
        {
            // English is the default, so MockupLanguage.English and any value with no case below
            // keep "en".
            CultureInfo cultureInfoWanted = new CultureInfo("en");
            switch (CurrentLanguage)
            {
                case MockupLanguage.German:
                    cultureInfoWanted = new CultureInfo("de");
                    break;
                case MockupLanguage.French:
                    cultureInfoWanted = new CultureInfo("fr");
                    break;
                    
                case MockupLanguage.Chinese:
                    cultureInfoWanted = new CultureInfo("zh");
                    break;
                case MockupLanguage.Italian:
                    cultureInfoWanted = new CultureInfo("it");
                    break;
                case MockupLanguage.Spanish:
                    cultureInfoWanted = new CultureInfo("es");
                    break;
                case MockupLanguage.Portuguese:
                    cultureInfoWanted = new CultureInfo("pt");
                    break;
            }
            return cultureInfoWanted;
        }

        public bool StartAllImplicitAllowedDownloads()
        {
            // RunWorkerAsync throws InvalidOperationException while the worker is still busy, for
            // example on a second call within the 300 ms delay.
            DownloadWorker.RunWorkerAsync();
            return true;
        }
        #endregion

        public MockupLanguage CurrentLanguage { get; set; }

        /// <summary>
        /// Returns true only once per worker run: after a run, the first call gives true and clears
        /// the flag, and later calls give false.
        /// </summary>
        public bool GetAndResetDownloadWasStartedFlag()
        {
            bool retValue = _downloadWasStarted;
            _downloadWasStarted = false;
            return retValue;
        }

        private void HandlerDownloadWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            _downloadWasStarted = true;
            // Delays the callback, so the flag is already true for at least 300 ms before
            // FinalizeDownload runs.
            Thread.Sleep(300);
            if (FinalizeDownload != null)
            {
                FinalizeDownload();
            }
        }
    }

    public enum MockupLanguage
    {
        English,
        French,
        German,
        Italian,
        Spanish,
        Portuguese,
        Chinese,
    }
}
