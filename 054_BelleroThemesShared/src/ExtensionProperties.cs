/*
 * Defines one attached Visibility property, TextPrefixVisibility, defaulting to Visible, with
 * accessors that throw on a null target.
 */
using System;
using System.Windows;

namespace Bellero.ThemesShared
{
    public static class ExtensionProperties
    {
        /// <summary>
        /// Any DependencyObject can hold it, so the accessors accept DependencyObject rather than
        /// one element type; XAML finds them by the Get and Set name prefixes.
        /// </summary>
        public static readonly DependencyProperty TextPrefixVisibilityProperty =
            DependencyProperty.RegisterAttached("TextPrefixVisibility", typeof(Visibility),
                typeof(ExtensionProperties), new PropertyMetadata(Visibility.Visible));

        public static Visibility GetTextPrefixVisibility(DependencyObject d)
        {
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }

            return (Visibility) d.GetValue(TextPrefixVisibilityProperty);
        }

        public static void SetTextPrefixVisibility(DependencyObject d, Visibility value)
        {
            if (d == null)
            {
                throw new ArgumentNullException(nameof(d));
            }

            d.SetValue(TextPrefixVisibilityProperty, value);
        }
    }
}
