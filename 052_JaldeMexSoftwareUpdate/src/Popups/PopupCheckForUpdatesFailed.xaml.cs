/*
 * Code-behind for a user control that only loads its XAML markup and holds no logic of its own.
 */
using System.Windows.Controls;

namespace JaldeMex.SoftwareUpdate.Popups
{
    /// <summary>
    /// Interaction logic for PopupCheckForUpdatesFailed.xaml
    /// </summary>
    public partial class PopupCheckForUpdatesFailed : UserControl
    {
        public PopupCheckForUpdatesFailed()
        {
            InitializeComponent();
        }
    }
}
