/*
 * Builds the export and import user file dialogs, each given the same file filter, which lists
 * only .bin files labelled as security data.
 */
using Bellero.Modules.UserManagement.FileDialog;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class FileDialogFactory : IFileDialogFactory
    {
        public IExportUserFileDialog CreateExportDialog()
        {
            return new ExportUserFileDialog("Security Data(*.bin)|*.bin");
        }

        public IImportUserFileDialog CreateImportDialog()
        {
            return new ImportUserFileDialog("Security Data(*.bin)|*.bin");
        }
    }
}
