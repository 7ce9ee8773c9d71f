using Bellero.Infrastructure.Interfaces.Dialogs;

namespace Bellero.Infrastructure.Dialogs
{
    /// <summary>
    /// Factory Class for creating Dialogs
    /// </summary>
    public class DialogFactory : IDialogFactory
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DialogFactory()
        {
        }

        /// <summary>
        /// Returns an Instance of the Export DataLogging File Dialog
        /// </summary>
        /// <param name="filter">extension filter for dialog</param>
        /// <returns>An Instance of the Export DataLogging File Dialog</returns>
        public IFileDialog GetExportDataLoggingFileDialog(string filter)
        {
            // The filter is passed through unchanged to the export dialog.
            return new ExportLoggingFileDialog(filter);
        }

        /// <summary>
        /// Returns an Instance of the Import DataLogging File Dialog
        /// </summary>
        /// <param name="filter">extension filter for dialog</param>
        /// <returns>An Instance of the Import DataLogging File Dialog</returns>
        public IFileDialog GetImportDataLoggingFileDialog(string filter)
        {
            // The filter is passed through unchanged to the import dialog.
            return new ImportLoggingFileDialog(filter);
        }
    }
}
