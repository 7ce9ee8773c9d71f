/*
 * Code-behind for the user grid. It passes cell mouse-leave events, and Tab presses without Shift
 * alone, to the shared data grid cell helper.
 */
using Bellero.CommonControls.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.Modules.UserManagement.Views
{
    /// <summary>
    /// Interaction logic for UserGridView.xaml
    /// </summary>
    public partial class UserGridView : UserControl
    {
        public UserGridView()
        {
            InitializeComponent();
        }

        private void Cell_MouseLeave(object sender, MouseEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }

        private void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Shift held on its own is excluded. Tab alone, or Tab with Ctrl or Ctrl+Shift,
            // triggers the same handling as the mouse leaving the cell.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift && e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                MouseActionUtility.DataGridCell_MouseLeave(sender, e);
            }
        }
    }
}
