/*
 * Code-behind for the devices container view; it only loads the XAML content through
 * InitializeComponent.
 */
using System.Windows.Controls;


namespace Bellero.Modules.SystemArchitecture.Views
{
    /// <summary>
    /// Interaction logic for DevicesContainerView.xaml
    /// </summary>
    public partial class DevicesContainerView : UserControl
    {
        public DevicesContainerView()
        {
            InitializeComponent();          
        }
       

    }
}
