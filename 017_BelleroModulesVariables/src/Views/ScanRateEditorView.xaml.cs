/*
 * Code-behind of the scan rate editor grid view; its constructor loads the XAML layout.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.Variables.Views
{
    public partial class ScanRateEditorView : BaseGridView
    {
        public ScanRateEditorView()
        {
            InitializeComponent();
        }
    }
}
