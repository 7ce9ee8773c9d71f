/*
 * Code-behind that sends grid cell events to MouseActionUtility. Both the mouse leaving a cell and
 * a forward Tab key press call the same mouse-leave handler, so moving between cells with the
 * keyboard is handled the same way as the pointer leaving.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.CommonControls.Utility;

namespace Bellero.Modules.DataLogging.Views
{
    /// <summary>
    ///     Interaction logic for AllDataLoggingGroupGridView.xaml
    /// </summary>
    public partial class AllDataLoggingGroupGridView : UserControl
    {
        public AllDataLoggingGroupGridView()
        {
            InitializeComponent();
        }

        private void Cell_MouseLeave(object sender, MouseEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }

        private void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The modifier check is an exact comparison, so Shift+Tab alone is excluded, while Tab
            // alone, Ctrl+Tab or Ctrl+Shift+Tab still pass.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift && e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                MouseActionUtility.DataGridCell_MouseLeave(sender, e);
            }
        }
    }
}
