/*
 * Forwards every preview left mouse press on a grid control to that grid's data context, calling
 * Focus on it when the context implements IFocusableView. The handler is subscribed in OnAttached
 * and removed in OnDetaching.
 */
using System.Windows.Input;
using System.Windows.Interactivity;
using Xceed.Wpf.DataGrid;
using Bellero.CommonControls.Interfaces;

namespace Bellero.CommonControls.DataGrid
{
    public class DataGridMouseDownSelectionBehavior : Behavior<DataGridControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            if (AssociatedObject != null)
            {
                // Removing before adding leaves only one subscription if OnAttached runs again for
                // the same grid.
                AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
                AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_PreviewMouseLeftButtonDown;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_PreviewMouseLeftButtonDown;
                base.OnDetaching();
            }
        }

        /// <summary>
        /// This is used for changing the foreground color to white when focused in DataGrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObject_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A data context of any other type, or null, gives null here, and the press is
            // ignored.
            var view = AssociatedObject?.DataContext as IFocusableView;
            view?.Focus();
        }
    }
}
