using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views
{
    /// <summary>The dialog in which the user picks the symbol file to link an equipment to, its format and the scan rate.</summary>
    public partial class ImportSymbolFileDialogView : UserControl
    {
        public ImportSymbolFileDialogView() => InitializeComponent();
    }
}
