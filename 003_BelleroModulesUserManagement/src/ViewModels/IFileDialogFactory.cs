namespace Bellero.Modules.UserManagement.ViewModels
{
    #region

    using Bellero.Modules.UserManagement.FileDialog;

    #endregion

    /// <summary>
    ///     Defines a factory to retrieve the export and import dialogs.
    /// </summary>
    public interface IFileDialogFactory
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Creates the export dialog.
        /// </summary>
        /// <returns>The <see cref="IExportUserFileDialog"/>.</returns>
        IExportUserFileDialog CreateExportDialog();

        /// <summary>The create import dialog.</summary>
        /// <returns>The <see cref="IImportUserFileDialog"/>.</returns>
        IImportUserFileDialog CreateImportDialog();

        #endregion
    }
}
