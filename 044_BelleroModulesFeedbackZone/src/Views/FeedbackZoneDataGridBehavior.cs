/*
 * Attaches to a BaseGridView, forces single-row selection and turns a double-click on a grid row
 * into a call to DoubleClickCommand with that row's data item as parameter. The handler is hooked
 * on attach and unhooked on detach, and double-clicks that land outside any row are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.Core.Controls;
using Bellero.ThemesShared.Controls;
using Microsoft.Xaml.Behaviors;

namespace Bellero.Modules.FeedbackZone.Views
{
    public sealed class FeedbackZoneDataGridBehavior : Behavior<BaseGridView>
    {
        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register(
            nameof(DoubleClickCommand), typeof(ICommand),
            typeof(FeedbackZoneDataGridBehavior));

        public ICommand DoubleClickCommand
        {
            get => (ICommand)GetValue(DoubleClickCommandProperty);
            set => SetValue(DoubleClickCommandProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            if (AssociatedObject == null) return;

            AssociatedObject.DataGrid.SelectionMode = DataGridSelectionMode.Single;
            // Removing the handler before adding it keeps a repeated attach from registering it
            // twice.
            AssociatedObject.DataGrid.MouseDoubleClick -= AssociatedObject_MouseDoubleClick;
            AssociatedObject.DataGrid.MouseDoubleClick += AssociatedObject_MouseDoubleClick;
        }

        protected override void OnDetaching()
        {
            // With no associated object there is no handler to remove.
            if (AssociatedObject == null) return;
            AssociatedObject.DataGrid.MouseDoubleClick -= AssociatedObject_MouseDoubleClick;
            base.OnDetaching();
        }

        private void AssociatedObject_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The original source is the clicked visual element, so the enclosing DataGridRowEx is
            // looked up through GetVisualParent; clicks outside any row give null.
            var dragRow = GetDataGridRow(e.OriginalSource as DependencyObject);
            if (dragRow == null) return;
            // A null command turns the double-click into a no-op.
            DoubleClickCommand?.Execute(dragRow.DataContext);
        }

        private DataGridRowEx GetDataGridRow(DependencyObject source)
        {
            return source.GetVisualParent<DataGridRowEx>();
        }
    }
}
