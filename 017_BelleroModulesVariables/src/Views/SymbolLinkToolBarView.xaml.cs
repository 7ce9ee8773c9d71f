/*
 * Code-behind of the symbol link toolbar; its constructor loads the XAML layout.
 */
using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views
{
    public partial class SymbolLinkToolBarView : UserControl
    {
        public SymbolLinkToolBarView()
        {
            InitializeComponent();
        }
    }
}
