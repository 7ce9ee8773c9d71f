using System.Windows;
using System.Windows.Controls;
using Bellero.Core.AttachedProperty;
using Microsoft.Xaml.Behaviors;

namespace Bellero.Main.Views
{
	// Auto Hide  issue
	// When the content  is binded to the  Control's content property by  Auto hide panel's built-in  anchor settings,
	// the content may not come up when it is first  loaded.
	// This is an issue with between AvalonDock's  initial Auto hide control's panel settings  and WPF's dependency property.
	// This behavior make  the binding happen  again after the control is  loaded to  make sure it can be visible.
	public class AutoHideContentNotVisibleIssueFixBehavior : Behavior<ContentControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            // Removing before adding keeps the handler from being attached twice if the behaviour
            // is attached again.
            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Loaded += OnLoaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= OnLoaded;
            base.OnDetaching();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ContentControl contentControl = AssociatedObject;

            System.Windows.Data.Binding binding = System.Windows.Data.BindingOperations.GetBinding(contentControl, ContentControl.ContentProperty);
            // Controls without a Content binding are left unchanged.
            if (binding == null)
            {
                return;
            }

            System.Windows.Data.BindingOperations.ClearBinding(contentControl, ContentControl.ContentProperty);
            // Clearing the value between the two binding calls forces Content to change, so the
            // rebound value is applied again rather than seen as unchanged.
            AssociatedObject.Content = null;
            contentControl.SetBinding(ContentControl.ContentProperty, binding);
        }
    }
}
