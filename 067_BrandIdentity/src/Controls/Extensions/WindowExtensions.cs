/*
 * Adds an attached EnableBlur flag to windows: setting it blurs the window's current content, and
 * clearing it removes that effect.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace JaldeMex.BrandIdentity.Controls.Extensions
{
    /// <summary>
    /// Blurs a window's content while a modal dialog stands over it.
    /// </summary>
    public static class WindowExtensions
    {
        public static readonly DependencyProperty EnableBlurProperty = DependencyProperty.RegisterAttached(
            "EnableBlur", typeof(bool), typeof(WindowExtensions), new PropertyMetadata(false, OnEnableBlurChanged));

        public static bool GetEnableBlur(this Window window) => (bool)window.GetValue(EnableBlurProperty);

        public static void SetEnableBlur(this Window window, bool value) => window.SetValue(EnableBlurProperty, value);

        private static void OnEnableBlurChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only the Content object present when the flag changes gets the effect; content set
            // later is not blurred. A window whose Content is not a UIElement, such as a plain
            // string, is left unchanged.
            if (d is Window window && window.Content is UIElement content)
            {
                content.Effect = (bool)e.NewValue ? new BlurEffect { Radius = 4 } : null;
            }
        }
    }
}
