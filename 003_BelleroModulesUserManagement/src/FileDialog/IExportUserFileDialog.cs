/*
 * Adds a modal ShowDialog and the chosen File path to IExportDialog.
 */
namespace Bellero.Modules.UserManagement.FileDialog
{
    using Bellero.Infrastructure.Dialogs;

    using System.Windows.Forms;

    public interface IExportUserFileDialog : IExportDialog
    {
        DialogResult ShowDialog();

        string File { get; set; }
    }
}
