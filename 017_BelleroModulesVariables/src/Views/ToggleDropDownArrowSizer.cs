/*
 * Attached property for ToggleButtons that sets the template part named "arrow" to font size 14.
 * Changing the property only subscribes a Loaded handler. On first load, that handler removes
 * itself and resizes the arrow, so the size is applied once per subscription.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bellero.Modules.Variables.Views
{
    public static class ToggleDropDownArrowSizer
    {
        public static readonly DependencyProperty IsToggleArrowSizerEnabledProperty =
            DependencyProperty.RegisterAttached("IsToggleArrowSizerEnabled", typeof(bool), typeof(ToggleDropDownArrowSizer),
                new FrameworkPropertyMetadata(false, OnUndefinedToggleSizerOptionChanged));

        private static void OnUndefinedToggleSizerOptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Elements that are not ToggleButtons never get the handler.
            if (!(d is ToggleButton button))
                return;

            // Removing the handler before adding it keeps a single subscription when the property
            // changes more than once.
            button.Loaded -= ToggleButton_Loaded;
            button.Loaded += ToggleButton_Loaded;
        }

        private static void ToggleButton_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is ToggleButton toggle))
                return;

            // The handler detaches before resizing, so later Loaded events do not run it again.
            toggle.Loaded -= ToggleButton_Loaded;

            // Templates without a TextBlock named arrow are left unchanged.
            if (!(toggle.Template.FindName("arrow", toggle) is TextBlock arrow))
                return;

            arrow.FontSize = 14;
        }

        public static bool GetIsToggleArrowSizerEnabled(UIElement element) => (bool)element.GetValue(IsToggleArrowSizerEnabledProperty);

        public static void SetIsToggleArrowSizerEnabled(UIElement element, bool value) => element.SetValue(IsToggleArrowSizerEnabledProperty, value);
    }
}
