#region Using Directives

#endregion

namespace Bellero.Infrastructure.Interfaces.Dialogs
{
    /// <summary>
    /// Factory to provide different FileDialog's
    /// </summary>
    public interface IDialogFactory
    {
        #region Methods

        /// <summary>
        /// Gets the dialog to export the datalogging data to a file.
        /// </summary>
        /// <param name="filter">The file filter.</param>
        /// <returns>FileDialog for data logging</returns>
        IFileDialog GetExportDataLoggingFileDialog(string filter);

        /// <summary>
        /// Gets the dialog to import the datalogging data to a file.
        /// </summary>
        /// <param name="filter">The file filter.</param>
        /// <returns>FileDialog for data logging</returns>
        IFileDialog GetImportDataLoggingFileDialog(string filter);

        #endregion Methods
    }
}
