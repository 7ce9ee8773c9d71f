#region Using Directives

using Bellero.Infrastructure.Dialogs;
using System.Windows.Forms;

#endregion

namespace Bellero.Infrastructure.Interfaces.Dialogs
{
    /// <summary>
    /// Specifies the IFileDialog
    /// </summary>
    public interface IFileDialog : IExportDialog
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Delimiter
        /// </summary>
        string Delimiter { get; set; }

        /// <summary>
        /// Gets or sets the File
        /// </summary>
        string File { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Replace
        /// </summary>
        bool Replace { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the ShowDialog
        /// </summary>
        DialogResult ShowDialog();

        #endregion Methods
    }
}
