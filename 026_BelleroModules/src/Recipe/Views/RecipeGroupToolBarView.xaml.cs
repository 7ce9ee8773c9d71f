/*
 * Code-behind for a toolbar view that implements Prism's IView. A left mouse press on a button, or
 * Enter, opens that button's context menu below it. Both event handlers route through ShowPopUp.
 */
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.Modules.Recipe.Views
{
    /// <summary>
    /// Interaction logic for RecipeGroupToolBarView.xaml
    /// </summary>
    public partial class RecipeGroupToolBarView : UserControl, IView
    {

        public RecipeGroupToolBarView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing unless the sender is a Button that has a ContextMenu.
        /// </summary>
        private void ShowPopUp(object sender)
        {
            Button buttonClicked = sender as Button;
            Button button = buttonClicked;

            if (buttonClicked != null && button.ContextMenu != null)
            {
                button.ContextMenu.IsEnabled = true;
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                button.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        ///  Handles keyDown events.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys other than Enter and Return pass through without opening the menu.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                ShowPopUp(sender);
            }
        }

        /// <summary>
        /// This is a preview (tunnelling) handler, so the menu opens before the button itself
        /// handles the press.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowPopUp(sender);
        }
    }
}
