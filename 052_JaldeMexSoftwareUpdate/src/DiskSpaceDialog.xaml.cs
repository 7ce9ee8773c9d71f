/*
 * Shows a modal choice when the disk-space rule stands in the way of a download. The code-behind
 * switches between warning and error layouts. A nested view model supplies commands that close the
 * dialog and then start the download anyway, launch the Windows disk cleanup tool, or open the
 * download settings. The view model holds the dialog as Owner so each command can close it. It
 * reaches the rest of the program through the TabUpdatesViewModel and MainWindow singletons.
 */
using System.Windows;
using JaldeMex.SoftwareUpdate.Dialog;
using JaldeMex.SoftwareUpdate.ViewModels.TabUpdates;
using SesuBrick.Utilities;

namespace JaldeMex.SoftwareUpdate
{
    public partial class DiskSpaceDialog
    {
        /// <summary>
        /// A Warning keeps all options and shows the warning text; an Error also hides the
        /// 'download anyway' and 'change minimum disk space' options; any other DialogType changes
        /// nothing set here.
        /// </summary>
        public DiskSpaceDialog(DialogType dialogType)
        {
            InitializeComponent();

            DataContext = new DiskSpaceDialogViewModel(this);

            if ( dialogType == DialogType.Warning) {
                WarningSign.Visibility = Visibility.Visible;
                Reason_Text.Text = Properties.Resources.WarningMessage_MinimumDiskSpaceRuleViolatedDescription;
            }

            if (dialogType == DialogType.Error) {
                ErrorSign.Visibility = Visibility.Visible;
                StartDownloadAnyway.Visibility = Visibility.Collapsed;
                ChangeMinimumDiskSpaceSetting.Visibility = Visibility.Collapsed;
                Reason_Text.Text = Properties.Resources.ErrorMessage_NotEnoughDiskSpaceDescription;
            }
        }
    }

    // ViewModel
    namespace Dialog
    {
        public class DiskSpaceDialogViewModel
        {
            public DiskSpaceDialog Owner { get; private set; }

            public DiskSpaceDialogViewModel(DiskSpaceDialog owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// Hides the cleanup-tool link unless cleanmgr.exe exists in the system directory; if
            /// the check throws, the exception is logged and the link is collapsed as if the file
            /// were missing.
            /// </summary>
            public Visibility CleanUpToolComandLinkVisibility
            {
                get
                {
                    Visibility ret = Visibility.Visible;
                   
                    bool cleanUpToolExists = false;

                    try
                    {
                        cleanUpToolExists = System.IO.File.Exists(System.IO.Path.Combine(
                           new string[] { System.Environment.SystemDirectory + "\\cleanmgr.exe" }));
                    }
                    catch (System.Exception exc)
                    {
                        Global.Log.Error("exception in DisplayWarningDiskSpaceRuleViolated", exc);
                    }

                    if ( cleanUpToolExists == false ) {
                        ret = Visibility.Collapsed;
                    }

                    return ret;
                }
            }

            /// <summary>
            /// Each read of this and the other command properties returns a new RelayCommand bound
            /// to the same handler.
            /// </summary>
            public System.Windows.Input.ICommand CaptionLinkToStartDownloadAnyway
            {
                get
                {
                    return new RelayCommand(OnStartDownloadAnyway);
                }
            }

            private void OnStartDownloadAnyway()
            {
                if (Owner != null)
                {
                    // Sets a positive DialogResult before the download starts, then closes the
                    // window once the download has been triggered.
                    Owner.DialogResult = true;

                    JaldeMex.SoftwareUpdate.ViewModels.TabUpdates.TabUpdatesViewModel instance = TabUpdatesViewModel.Instance;
                    // The flag is set before AddUpdatesToQueueAndStartDownload so it is already in
                    // place when the queue is filled and the download begins.
                    instance.StartDownloadAnyway = true;
                    instance.AddUpdatesToQueueAndStartDownload();

                    Owner.Close();
                }
            }

            public System.Windows.Input.ICommand CaptionLinkToStartDiskCealnupTool
            {
                get
                {
                    return new RelayCommand(OnStartDiskCealnupTool);
                }
            }

            /// <summary>
            /// Closes the dialog first, then starts the cleanup tool; without an owner the tool
            /// still starts, and a failed start is only logged.
            /// </summary>
            private void OnStartDiskCealnupTool()
            {
                if (Owner != null)
                {
                    Owner.Close();
                }

                try
                {
                    System.Diagnostics.Process.Start(System.IO.Path.Combine(
                        new string[] { System.Environment.SystemDirectory + "\\cleanmgr.exe" }));
                }
                catch (System.Exception exc) {
                    Global.Log.Error("exception in DisplayWarningDiskSpaceRuleViolated", exc);
                }
            }

            public System.Windows.Input.ICommand CaptionLinkToSwitchToDownloadSettings
            {
                get
                {
                    return new RelayCommand(OnSwitchToDownloadSettings);
                }
            }

            /// <summary>
            /// Closes the dialog, if any, then asks the main window to show its download settings;
            /// the settings call runs even when Owner is null.
            /// </summary>
            private void OnSwitchToDownloadSettings()
            {
                if (Owner != null)
                {
                    Owner.Close();
                }

                MainWindow.Instance.ShowDownloadSettings();
            }
        }
    }
}
