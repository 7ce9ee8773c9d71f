using Bellero.CommonControls.Utility;
using System.Windows.Input;

namespace Bellero.Modules.Recipe.Views
{
    /// <summary>
    /// RecipeFamilyView user control containing a DataGrid
    /// </summary>
    public partial class RecipeFamilyView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RecipeFamilyView()
        {
            InitializeComponent();
        }

        //need mouse leave event to put focus back to cell. This is to handle Esc on last row.
        void Cell_MouseLeave(object sender, MouseEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args); ;
        }
        //need key down to switch focus.
        void Cell_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shift+Tab is not intercepted; only unshifted Tab triggers the focus handling.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
            {
                if (e.KeyboardDevice.IsKeyDown(Key.Tab))
                {
                    // Tab reuses the mouse-leave routine to put focus back on the cell.
                    MouseActionUtility.DataGridCell_MouseLeave(sender, e);
                }
            }
        }
    }
}
