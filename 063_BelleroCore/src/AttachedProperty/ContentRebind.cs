/*
 * Makes a ContentControl apply its Content binding again each time it loads. Setting the attached
 * OnLoaded value to true hooks the control's Loaded event. The handler then takes the binding off,
 * empties Content and sets the same binding again, so its value is read anew. Elements that are
 * not ContentControls are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Bellero.Core.AttachedProperty
{
    /// <summary>
    /// Attached property that binds the Content of a ContentControl again once it is loaded, for
    /// controls whose first binding the docking area applies before they can show it.
    /// </summary>
    public static class ContentRebind
    {
        public static readonly DependencyProperty OnLoadedProperty =
            DependencyProperty.RegisterAttached("OnLoaded", typeof(bool), typeof(ContentRebind), new PropertyMetadata(false, OnOnLoadedChanged));

        public static bool GetOnLoaded(DependencyObject element) => (bool)element.GetValue(OnLoadedProperty);

        public static void SetOnLoaded(DependencyObject element, bool value) => element.SetValue(OnLoadedProperty, value);

        private static void OnOnLoadedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ContentControl control)
            {
                // Detaching first keeps the handler from being added twice when true is set again,
                // and setting false leaves it detached.
                control.Loaded -= OnLoaded;
                if ((bool)e.NewValue)
                {
                    control.Loaded += OnLoaded;
                }
            }
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            var control = (ContentControl)sender;
            var binding = BindingOperations.GetBinding(control, ContentControl.ContentProperty);
            // This runs on every Loaded, not only the first. A control with no binding on Content
            // is left as it is.
            if (binding != null)
            {
                BindingOperations.ClearBinding(control, ContentControl.ContentProperty);
                control.Content = null;
                control.SetBinding(ContentControl.ContentProperty, binding);
            }
        }
    }
}
