namespace Bellero.Modules.SystemArchitecture.Helpers
{
    using System.Windows;
    using System.Windows.Controls;
    using Bellero.Modules.SystemArchitecture.Interfaces;
    using Microsoft.Xaml.Behaviors;

    /// <summary>
    ///     Hands itself to the scroll viewer's view model (an <see cref="IScrollReset"/>), which calls
    ///     <see cref="ResetScroll"/> to bring the view back to its top left corner after a redraw.
    /// </summary>
    public class ScrollRestBehavior : Behavior<ScrollViewer>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DataContextChanged += OnDataContextChanged;
            (AssociatedObject.DataContext as IScrollReset)?.SetBehavior(this);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DataContextChanged -= OnDataContextChanged;
            base.OnDetaching();
        }

        public void ResetScroll()
        {
            AssociatedObject?.ScrollToHome();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (e.NewValue as IScrollReset)?.SetBehavior(this);
        }
    }
}
