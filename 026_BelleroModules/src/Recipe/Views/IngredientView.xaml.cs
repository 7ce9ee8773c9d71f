using Bellero.CommonControls.Utility;
using Bellero.Modules.Recipe.ViewModels;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.Modules.Recipe.Views
{
    /// <summary>
    /// IngredientView user control containing a DataGrid
    /// </summary>
    public partial class IngredientView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IngredientView()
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
            // Shift+Tab is left to the grid's own handling; only an unshifted Tab moves focus back
            // through the cell helper.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
            {
                if (e.KeyboardDevice.IsKeyDown(Key.Tab))
                {
                    // The same focus routine used on mouse leave is reused here, passing the key
                    // event as the event args.
                    MouseActionUtility.DataGridCell_MouseLeave(sender, e);
                }
            }
        }
    }
}
