/*
 * Code-behind that loads the XAML layout of the implicit download error popup.
 */
using System.Windows.Controls;

namespace JaldeMex.SoftwareUpdate.Popups
{
    public partial class PopupImplicitDownloadError : UserControl
    {
        public PopupImplicitDownloadError()
        {
            InitializeComponent();
        }
    }
}
