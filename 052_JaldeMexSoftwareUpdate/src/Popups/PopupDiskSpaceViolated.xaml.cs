/*
 * Code-behind that only loads this user control's XAML markup and adds no logic.
 */
using System.Windows.Controls;

namespace JaldeMex.SoftwareUpdate.Popups
{
    /// <summary>
    /// Interaction logic for PopupDiskSpaceViolated.xaml
    /// </summary>
    public partial class PopupDiskSpaceViolated : UserControl
    {
        public PopupDiskSpaceViolated()
        {
            InitializeComponent();
        }
    }
}
