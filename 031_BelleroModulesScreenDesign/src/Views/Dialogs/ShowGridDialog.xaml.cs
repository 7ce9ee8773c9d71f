using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ShowGridDialog.xaml
    /// </summary>
    public partial class ShowGridDialog : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML for the designer grid display settings.
        /// </summary>
        public ShowGridDialog()
        {
            InitializeComponent();
        }
    }
}
