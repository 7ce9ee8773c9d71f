using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for ScreenSettingsView.xaml
    /// </summary>
    public partial class ScreenSettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenSettingsView"/> class.
        /// </summary>
        public ScreenSettingsView()
        {
            // Builds the grid and layout settings controls declared in the XAML.
            this.InitializeComponent();
        }
    }
}
