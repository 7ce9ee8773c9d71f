/*
 * Provides a watermark string and a numeric-input flag as attached properties. It also exposes one
 * shared command that empties the TextBox passed as its parameter and then focuses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prism.Commands;

namespace Bellero.ThemesShared {
    public static class TextBoxAttachedProperties {
        public static readonly DependencyProperty WaterMarkProperty =
            DependencyProperty.RegisterAttached(
                "Watermark",
                typeof(string),
                typeof(TextBoxAttachedProperties),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Returns null for a null element or when no watermark was set, because the default is
        /// null.
        /// </summary>
        public static string GetWatermark(UIElement element) => element?.GetValue(TextBoxAttachedProperties.WaterMarkProperty) as string;

        public static void SetWatermark(UIElement element, string value) => element?.SetValue(TextBoxAttachedProperties.WaterMarkProperty, value);

        public static readonly DependencyProperty IsNumericInputEnabledProperty =
            DependencyProperty.RegisterAttached(
                "IsNumericInputEnabled",
                typeof(bool),
                typeof(TextBoxAttachedProperties),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// A null element yields false, even though the registered default is true.
        /// </summary>
        public static bool GetIsNumericInputEnabled(UIElement element) {
            if (element == null) {
                return false;
            }

            return (bool)element.GetValue(
                TextBoxAttachedProperties.IsNumericInputEnabledProperty);
        }

        public static void SetIsNumericInputEnabled(UIElement element,
                                                    bool value)
                => element?.SetValue(
                    TextBoxAttachedProperties.IsNumericInputEnabledProperty,
                    value);

        private static DelegateCommand<TextBox> _clearCommand;
        /// <summary>
        /// Created on first read and then reused, so every binding to ClearCommand gets the same
        /// instance.
        /// </summary>
        public static ICommand ClearCommand => 
            _clearCommand ?? (_clearCommand = new DelegateCommand<TextBox>(TextBoxAttachedProperties.ClearText));

        /// <summary>
        /// Clears the box by assigning string.Empty, then calls Focus so the box holds keyboard
        /// focus after clearing.
        /// </summary>
        private static void ClearText(TextBox obj) {
            obj.Text = string.Empty;
            obj.Focus();
        }
    }
}
