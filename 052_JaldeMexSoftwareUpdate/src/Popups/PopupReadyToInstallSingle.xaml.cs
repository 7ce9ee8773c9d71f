/*
 * Code-behind that loads the XAML layout of the single ready-to-install popup.
 */
using System.Windows.Controls;

namespace JaldeMex.SoftwareUpdate.Popups
{
    public partial class PopupReadyToInstallSingle : UserControl
    {
        public PopupReadyToInstallSingle()
        {
            InitializeComponent();
        }
    }
}
