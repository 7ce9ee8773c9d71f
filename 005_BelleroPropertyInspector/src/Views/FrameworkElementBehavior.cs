/*
 * Attached behavior that pushes a binding's target value back to its source when Enter is pressed.
 * Setting the attached property on an element to a DependencyProperty subscribes a PreviewKeyDown
 * handler. On Return, the handler reads that attached property from the event's source element,
 * finds the binding for the named property on the subscribing element, and calls UpdateSource.
 * Setting the value to null, or calling Dispose, unsubscribes the handler.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Bellero.PropertyInspector.Views
{
    public static class FrameworkElementBehavior
    {
        public static readonly DependencyProperty UpdatePropertySourceWhenEnterPressedProperty =
                  DependencyProperty.RegisterAttached(
                         "UpdatePropertySource",
                         typeof(DependencyProperty),
                         typeof(FrameworkElementBehavior),
                         new UIPropertyMetadata(null, OnUpdatePropertySourceWhenEnterPressedPropertyChanged));

        public static DependencyProperty GetTargetProperty(DependencyObject obj)
        {
            return (DependencyProperty)obj.GetValue(UpdatePropertySourceWhenEnterPressedProperty);
        }

        public static void SetUpdatePropertySourceWhenEnterPressed(DependencyObject obj, DependencyProperty value)
        {
            obj.SetValue(UpdatePropertySourceWhenEnterPressedProperty, value);
        }

        public static void Dispose(FrameworkElement element)
        {
            if (element != null)
                element.PreviewKeyDown -= Element_PreviewKeyDown;
        }

        private static void OnUpdatePropertySourceWhenEnterPressedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var element = obj as FrameworkElement;
            if (element != null)
            {
                // Removing before adding keeps the handler attached at most once, even when the
                // value changes from one property to another; removing a handler that was never
                // added does nothing.
                element.PreviewKeyDown -= Element_PreviewKeyDown;

                if (e.NewValue != null)
                    element.PreviewKeyDown += Element_PreviewKeyDown;
            }
        }

        private static void Element_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (e.Key == Key.Return)
            {
                // The property to update is read from the event's source, but the binding is
                // looked up on the element that subscribed; when the behavior is set on the text
                // box itself, both are the same element.
                DependencyObject source = e.Source as DependencyObject;
                if (source == null)
                    return;

                DependencyProperty prop = GetTargetProperty(source);
                if (prop != null)
                {
                    BindingExpression binding = BindingOperations.GetBindingExpression(element, prop);
                    // An element with no binding on that property is skipped, so Enter then only
                    // performs its normal key handling.
                    if (binding != null)
                        binding.UpdateSource();
                }
            }
        }
    }
}
