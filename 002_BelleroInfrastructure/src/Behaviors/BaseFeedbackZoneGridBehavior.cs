namespace Bellero.Infrastructure.Behaviors
{
    using System.Windows.Input;
    using System.Windows.Interactivity;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.ServiceLocation;
    using Xceed.Wpf.DataGrid;

    /// <summary>
    /// Base of the behaviors of the grids that list findings (feedback zone, cross reference):
    /// a double-click on the grid jumps to the target of the selected line.
    /// </summary>
    public abstract class BaseFeedbackZoneGridBehavior : Behavior<DataGridControl>
    {
        protected IEventAggregator eventAggregator;

        /// <summary>Jumps to the place that the grid line tells of.</summary>
        public abstract void JumpToTarget(object selectedItem);

        protected override void OnAttached()
        {
            base.OnAttached();
            eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
            base.OnDetaching();
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject.SelectedItem != null)
            {
                JumpToTarget(AssociatedObject.SelectedItem);
            }
        }
    }
}
