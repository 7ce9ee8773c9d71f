using System.Windows.Controls;

namespace Bellero.Modules.Recipe.ExportImportDialog
{
    /// <summary>
    /// Export Recipe Family UserControl File dialog
    /// </summary>
    public partial class ExportRecipeFamilyFileDialog : UserControl
    {
        /// <summary>
        /// Hosts the XAML layout with the export text box, save type and delimiter selectors.
        /// </summary>
        public ExportRecipeFamilyFileDialog()
        {
            InitializeComponent();
        }
    }
}
