/*
 * Code-behind for the devices grid, which hands its cell mouse-leave events to the shared utility,
 * along with Tab presses that leave a cell.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.DataGrid;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Bellero.Infrastructure.Defines;
using Bellero.CommonControls.Utility;


namespace Bellero.Modules.SystemArchitecture.Views
{
    /// <summary>
    /// Interaction logic for DevicesView.xaml
    /// </summary>
    public partial class DevicesView : UserControl
    {
        public DevicesView()
        {
            InitializeComponent();           
        }

        private void Cell_MouseLeave(object sender, MouseEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }

        /// <summary>
        /// The test is on Modifiers being exactly Shift, so plain Tab and Ctrl+Tab trigger the
        /// mouse-leave handling, while Shift+Tab moves backward without it.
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
