using System.Windows.Forms;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>What a file or folder dialog shows: title, filter, start folder and file, and its checks.</summary>
    public class FileDialogOptions
    {
        public string Title { get; set; }

        public string Filter { get; set; }

        public string InitialDirectory { get; set; }

        public string InitialFileName { get; set; }

        public string DefaultExtension { get; set; }

        public bool CheckFileExists { get; set; }

        public bool OverwritePrompt { get; set; } = true;
    }

    /// <summary>An open-file dialog's options; the filter the user chose is written back to <see cref="FilterIndex"/>.</summary>
    public class OpenFileDialogOptions : FileDialogOptions
    {
        public OpenFileDialogOptions()
        {
            CheckFileExists = true;
        }

        public bool IsMultipleFileSelectionRequired { get; set; }

        public int FilterIndex { get; set; } = 1;
    }

    /// <summary>Lets the user choose a folder.</summary>
    public class FolderBrowser
    {
        public string Title { get; set; }

        /// <summary>The folder shown first, and after OK the folder chosen.</summary>
        public string Folder { get; set; }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (var dialog = new FolderBrowserDialog { Description = Title ?? string.Empty, SelectedPath = Folder ?? string.Empty, ShowNewFolderButton = true })
            {
                var result = dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    Folder = dialog.SelectedPath;
                }

                return result;
            }
        }
    }
}
