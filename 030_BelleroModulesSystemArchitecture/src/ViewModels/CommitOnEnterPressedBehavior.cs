/*
 * An attached behavior that pushes a binding's value back to its source when Return is pressed.
 * Setting the attached property to a dependency property hooks PreviewKeyDown on the element, and
 * clearing it unhooks the handler. The handler reads the attached property from the event source.
 * It then looks up that property's binding on the element that owns the handler and calls
 * UpdateSource.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public static class CommitOnEnterPressedBehavior
    {
        public static readonly DependencyProperty UpdatePropertySourceWhenEnterPressedProperty =
            DependencyProperty.RegisterAttached("UpdatePropertySource", typeof(DependencyProperty),
                typeof(CommitOnEnterPressedBehavior), new UIPropertyMetadata(null,
                    OnUpdatePropertySourceWhenEnterPressedPropertyChanged));

        public static DependencyProperty GetTargetProperty(DependencyObject obj)
        {
            return (DependencyProperty)obj?.GetValue(UpdatePropertySourceWhenEnterPressedProperty);
        }

        public static void SetUpdatePropertySourceWhenEnterPressed(DependencyObject obj, DependencyProperty value)
        {
            obj?.SetValue(UpdatePropertySourceWhenEnterPressedProperty, value);
        }

        private static void OnUpdatePropertySourceWhenEnterPressedPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is FrameworkElement element))
            {
                return;
            }

            // Removing the handler first keeps it attached at most once across repeated changes. A
            // null value leaves it detached.
            element.PreviewKeyDown -= Element_PreviewKeyDown;
            if (e.NewValue != null)
            {
                element.PreviewKeyDown += Element_PreviewKeyDown;
            }
        }

        private static void Element_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (e.Key != Key.Return)
            {
                return;
            }

            // The target property is read from e.Source, where the key event originated, but the
            // binding is taken from the sender, which holds the handler.
            if (!(e.Source is DependencyObject source))
            {
                return;
            }

            var pd = GetTargetProperty(source);
            if (pd == null || element == null)
            {
                return;
            }

            // If the property has no binding on the element, nothing is updated.
            BindingExpression binding = BindingOperations.GetBindingExpression(element, pd);
            binding?.UpdateSource();
        }
    }
}
