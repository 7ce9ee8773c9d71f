using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for LocalVariablesToolBarView.xaml
    /// </summary>
    public partial class LocalVariablesToolBarView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalVariablesToolBarView"/> class.
        /// </summary>
        public LocalVariablesToolBarView()
        {
            // Builds the toolbar declared in the XAML, including the QuickSearch button.
            this.InitializeComponent();
        }
    }
}
