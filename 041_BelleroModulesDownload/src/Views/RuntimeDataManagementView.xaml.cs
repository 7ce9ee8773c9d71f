using System.Windows.Controls;

namespace Bellero.Modules.Download.Views
{
    /// <summary>The dialog of the runtime data to keep or clear on the panel (its view model: RuntimeDataManagementViewModel).</summary>
    public partial class RuntimeDataManagementView : UserControl
    {
        public RuntimeDataManagementView()
        {
            InitializeComponent();
        }
    }
}
