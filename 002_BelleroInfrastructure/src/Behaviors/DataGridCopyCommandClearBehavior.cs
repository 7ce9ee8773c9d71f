namespace Bellero.Infrastructure.Behaviors
{
    using System.Windows.Input;
    using System.Windows.Interactivity;
    using Xceed.Wpf.DataGrid;

    /// <summary>
    /// Clears the copy command of a data grid: while attached, the grid answers Copy itself as
    /// unavailable, before the grid's class handler can copy cells, so Ctrl+C copies nothing.
    /// </summary>
    public class DataGridCopyCommandClearBehavior : Behavior<DataGridControl>
    {
        private readonly CommandBinding clearedCopy = new CommandBinding(
            ApplicationCommands.Copy,
            (sender, e) => e.Handled = true,
            (sender, e) =>
            {
                e.CanExecute = false;
                e.Handled = true;
            });

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.CommandBindings.Add(clearedCopy);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.CommandBindings.Remove(clearedCopy);
            base.OnDetaching();
        }
    }
}
