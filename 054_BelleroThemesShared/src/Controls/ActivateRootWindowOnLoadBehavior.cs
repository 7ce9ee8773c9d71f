/*
 * Activates the window that hosts the attached element when that element's Loaded event fires,
 * subscribing on attach and unsubscribing on detach.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace Bellero.ThemesShared.Controls
{
    internal class ActivateRootWindowOnLoadBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                // Removing first keeps the handler registered once if attaching runs again.
                AssociatedObject.Loaded -= OnLoaded;
                AssociatedObject.Loaded += OnLoaded;
            }

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.Loaded -= OnLoaded;
            }

            base.OnDetaching();
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            // If no hosting window is found, nothing happens.
            Window.GetWindow((DependencyObject) sender)?.Activate();
        }
    }
}
