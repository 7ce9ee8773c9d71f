using Bellero.CommonControls.Utility;
using System.Windows.Input;

namespace Bellero.Modules.Recipe.Views
{
    /// <summary>
    /// RecipeControlView user control containing a DataGrid
    /// </summary>
    public partial class RecipeControlView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RecipeControlView()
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
            // Only unshifted Tab is handled; Shift+Tab keeps the grid's default behaviour.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
            {
                if (e.KeyboardDevice.IsKeyDown(Key.Tab))
                {
                    // Reuses the mouse-leave focus routine so Tab and mouse exit restore cell
                    // focus the same way.
                    MouseActionUtility.DataGridCell_MouseLeave(sender, e);
                }
            }
        }
    }
}
