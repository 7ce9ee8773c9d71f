/*
 * Attached boolean IsFocused property that moves keyboard focus to a UIElement when its value
 * becomes true. Setting it to false does nothing, and targets that are not UIElements are ignored.
 */
using System.Windows;

namespace Bellero.Infrastructure.Helpers
{
    public static class FocusExtension
    {
        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        // Using a DependencyProperty as the backing store for IsFocused.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusExtension), new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        /// <summary>
        /// The callback runs only when the value changes, so setting true twice in a row does not
        /// refocus; the value must pass through false first, as FocusableBindableBase does.
        /// </summary>
        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement uie))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                uie.Focus();
            }
        }
    }
}
