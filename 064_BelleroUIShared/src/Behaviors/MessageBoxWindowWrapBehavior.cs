using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Bellero.UI.Shared.Behaviors
{
    /// <summary>
    /// Set on a window style: once a window is loaded, the text blocks of its content wrap instead of widening the
    /// window, so a long message stays inside a message box of the window's width.
    /// </summary>
    public static class MessageBoxWindowWrapBehavior
    {
        public static readonly DependencyProperty WrapMessageTextProperty =
            DependencyProperty.RegisterAttached("WrapMessageText", typeof(bool), typeof(MessageBoxWindowWrapBehavior),
                new PropertyMetadata(false, OnWrapMessageTextChanged));

        public static bool GetWrapMessageText(DependencyObject element) => (bool)element.GetValue(WrapMessageTextProperty);

        public static void SetWrapMessageText(DependencyObject element, bool value) => element.SetValue(WrapMessageTextProperty, value);

        private static void OnWrapMessageTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Window window))
            {
                return;
            }

            window.Loaded -= OnWindowLoaded;
            if ((bool)e.NewValue)
            {
                window.Loaded += OnWindowLoaded;
            }
        }

        private static void OnWindowLoaded(object sender, RoutedEventArgs e) => WrapTextBlocks((DependencyObject)sender);

        private static void WrapTextBlocks(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is TextBlock textBlock)
                {
                    textBlock.TextWrapping = TextWrapping.Wrap;
                }

                WrapTextBlocks(child);
            }
        }
    }
}
