using Bellero.CommonControls.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.DataGrid;

namespace Bellero.Modules.Recipe.Views
{
    /// <summary>
    /// RecipeView user control containing the DataGrid for both ingredients and recipes
    /// </summary>
    public partial class RecipeView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RecipeView()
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
            // Unshifted Tab only; Shift+Tab is left to the grid.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
            {
                if (e.KeyboardDevice.IsKeyDown(Key.Tab))
                {
                    // Tab reuses the mouse-leave routine so keyboard navigation restores cell
                    // focus like a mouse exit does.
                    MouseActionUtility.DataGridCell_MouseLeave(sender, e);
                }
            }
        }
    }
}
