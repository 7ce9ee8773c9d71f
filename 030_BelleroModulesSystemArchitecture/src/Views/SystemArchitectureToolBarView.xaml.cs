/*
 * Code-behind for the system architecture toolbar; the constructor only loads its XAML-defined
 * component tree.
 */
namespace Bellero.Modules.SystemArchitecture.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SystemArchitectureToolBarView.xaml
    /// </summary>
    public partial class SystemArchitectureToolBarView : UserControl
    {
        public SystemArchitectureToolBarView()
        {
            this.InitializeComponent();
        }
    }
}
