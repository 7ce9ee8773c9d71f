using System.Windows.Controls;
namespace Bellero.Main.License.Views
{
    /// <summary>
    /// Interaction logic for TrialWarningDialog.xaml
    /// </summary>
    public partial class TrialWarningDialog : UserControl
    {
        public TrialWarningDialog()
        {
            this.InitializeComponent();
        }
    }
}
