using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views
{
    /// <summary>
    /// Interaction logic for SymbolView.xaml
    /// </summary>
    public partial class SymbolView : UserControl
    {
        /// <summary>
        /// Markup only. No event handlers are wired here.
        /// </summary>
        public SymbolView()
        {
            InitializeComponent();
        }
    }
}
