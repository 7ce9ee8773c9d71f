/*
 * Code-behind for a data logging grid, with the same cell handlers as the group grid view. The
 * pointer leaving a cell, or a Tab press whose modifiers are not exactly Shift, calls
 * MouseActionUtility's cell mouse-leave handling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.CommonControls.Utility;

namespace Bellero.Modules.DataLogging.Views
{
    /// <summary>
    ///     Interaction logic for DataLoggingGrid.xaml
    /// </summary>
    public partial class DataLoggingGrid : UserControl
    {
        public DataLoggingGrid()
        {
            InitializeComponent();
        }

        private void Cell_MouseLeave(object sender, MouseEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }

        private void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only backward Shift+Tab is filtered out. Any other modifier combination held with
            // Tab passes, because the check compares the whole modifier set to Shift.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift && e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                MouseActionUtility.DataGridCell_MouseLeave(sender, e);
            }
        }
    }
}
