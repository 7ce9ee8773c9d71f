/*
 * Contract for a modal import file picker that exposes the chosen File.
 */
namespace Bellero.Modules.UserManagement.FileDialog
{
    using System.Windows.Forms;

    public interface IImportUserFileDialog
    {
        DialogResult ShowDialog();

        string File { get; set; }
    }
}
