/*
 * Code-behind for a toolbar view whose click handler opens the clicked button's context menu
 * directly below that button.
 */
using Bellero.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bellero.Modules.Recipe.Views
{
    /// <summary>
    /// Interaction logic for RecipeFamilyToolBarView.xaml
    /// </summary>
    public partial class RecipeFamilyToolBarView
    {
        [CoverageExcludeAttribute]
        public RecipeFamilyToolBarView()
        {
            InitializeComponent();
        }

        private void OnContextMenuClick(object sender, RoutedEventArgs e)
        {
            Button buttonClicked = sender as Button;

            // A sender that is not a Button, or a button without a context menu, is ignored.
            if (buttonClicked != null && buttonClicked.ContextMenu != null)
            {
                buttonClicked.ContextMenu.IsEnabled = true;
                // The placement target and mode are set before IsOpen, so the menu opens already
                // anchored under the clicked button.
                buttonClicked.ContextMenu.PlacementTarget = buttonClicked;
                buttonClicked.ContextMenu.Placement = PlacementMode.Bottom;
                buttonClicked.ContextMenu.IsOpen = true;
            }
        }
    }
}
