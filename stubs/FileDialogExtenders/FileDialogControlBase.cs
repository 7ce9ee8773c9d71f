// Stand-in for the outside library FileDialogExtenders: the base of the option controls shown with a file dialog.
using System.Windows.Forms;

namespace FileDialogExtenders
{
    /// <summary>
    /// Options control shown with a standard file dialog (<see cref="MSDialog"/>). Its FileDlg* settings are put on the
    /// dialog by <see cref="OnPrepareMSDialog"/>; after the dialog closes with OK, <see cref="FileDlgFileName"/> holds the
    /// chosen file. <see cref="IsFailed"/> tells that the dialog could not be shown.
    /// </summary>
    public class FileDialogControlBase : UserControl
    {
        /// <summary>The file dialog that this control extends, set while it is shown.</summary>
        public FileDialog MSDialog { get; internal set; }

        public string FileDlgInitialDirectory { get; set; }

        public string FileDlgCaption { get; set; }

        public string FileDlgFileName { get; set; }

        public bool IsFailed { get; set; }

        /// <summary>Puts the control's settings on <see cref="MSDialog"/> before it is shown (overrides set theirs first).</summary>
        protected virtual void OnPrepareMSDialog()
        {
            if (!string.IsNullOrEmpty(FileDlgInitialDirectory))
            {
                MSDialog.InitialDirectory = FileDlgInitialDirectory;
            }

            if (!string.IsNullOrEmpty(FileDlgCaption))
            {
                MSDialog.Title = FileDlgCaption;
            }

            if (!string.IsNullOrEmpty(FileDlgFileName))
            {
                MSDialog.FileName = FileDlgFileName;
            }
        }

        internal void Prepare(FileDialog dialog)
        {
            MSDialog = dialog;
            OnPrepareMSDialog();
        }
    }
}
