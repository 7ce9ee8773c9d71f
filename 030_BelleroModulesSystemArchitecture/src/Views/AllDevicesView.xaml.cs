/*
 * Code-behind for a data-grid view that sends cell mouse-leave events, and Tab presses made
 * without Shift alone, to the shared cell mouse-leave handling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.CommonControls.Utility;


namespace Bellero.Modules.SystemArchitecture.Views
{
    /// <summary>
    /// Interaction logic for AllDevicesView.xaml
    /// </summary>
    public partial class AllDevicesView : UserControl
    {
        public AllDevicesView()
        {
            InitializeComponent();
        }

        private void Cell_MouseLeave(object sender, MouseEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }

        /// <summary>
        /// Modifiers must differ from Shift alone, so Shift+Tab is passed through, while Tab,
        /// Ctrl+Tab and Ctrl+Shift+Tab are all handled as if the mouse had left the cell.
        /// </summary>
        private void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift
                && e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                MouseActionUtility.DataGridCell_MouseLeave(sender, e);
            }
        }
    }
}
