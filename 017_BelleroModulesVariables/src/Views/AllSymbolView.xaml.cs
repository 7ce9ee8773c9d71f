using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views
{
    /// <summary>
    /// Interaction logic for AllSymbolView.xaml
    /// </summary>
    public partial class AllSymbolView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllSymbolView"/> class.
        /// </summary>
        public AllSymbolView()
        {
            // The view has no code-behind logic; the grid's copy handling comes from the behavior
            // declared in XAML.
            this.InitializeComponent();
        }
    }
}
