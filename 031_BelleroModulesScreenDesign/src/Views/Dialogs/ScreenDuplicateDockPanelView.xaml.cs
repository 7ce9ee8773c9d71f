/*
 * Code-behind for a user control that has no logic beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ScreenDuplicateDockPanelView.xaml
    /// </summary>
    public partial class ScreenDuplicateDockPanelView : UserControl
    {
        public ScreenDuplicateDockPanelView()
        {
            InitializeComponent();
        }
    }
}
