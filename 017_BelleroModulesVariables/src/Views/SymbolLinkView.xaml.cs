/*
 * Code-behind for a user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views
{
    public partial class SymbolLinkView : UserControl
    {
        public SymbolLinkView()
        {
            InitializeComponent();
        }
    }
}
