/*
 * Registers an attached property that lets one FrameworkElement carry a reference to another
 * FrameworkElement. It is null by default, and the accessors do nothing on a null target.
 */
using System.Windows;

namespace Bellero.ThemesShared {
    public static class BusyOverlayAttachedProperties {
        public static readonly DependencyProperty ActionControlProperty =
            DependencyProperty.RegisterAttached(
                "ActionControl",
                typeof(FrameworkElement),
                typeof(BusyOverlayAttachedProperties),
                new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Returns null when the element is null, when the property is unset, or when the stored
        /// value is not a FrameworkElement.
        /// </summary>
        public static FrameworkElement GetActionControl(FrameworkElement element)
            => element?.GetValue(BusyOverlayAttachedProperties.ActionControlProperty) as FrameworkElement;
        public static void SetActionControl(FrameworkElement element, FrameworkElement value)
            => element?.SetValue(BusyOverlayAttachedProperties.ActionControlProperty, value);
    }
}
