/*
 * Code-behind for a user control whose constructor only loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;
using System.Windows;

namespace JaldeMex.SoftwareUpdate
{
    public partial class TabTests : UserControl
    {
        public TabTests()
        {
            InitializeComponent();
        }
    }
}
