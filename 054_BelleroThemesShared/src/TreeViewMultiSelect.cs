/*
 * Registers an IsItemSelected attached flag, false by default and marked AffectsRender. Because
 * the value is stored per element, several tree elements can be marked at once.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.ThemesShared {
    public static class TreeViewMultiSelect {
        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.RegisterAttached(
                "IsItemSelected",
                typeof(bool),
                typeof(TreeViewMultiSelect),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// A null element yields false, the same as the default.
        /// </summary>
        public static bool GetIsItemSelected(UIElement element) {
            if (element == null) {
                return false;
            }

            return (bool)element.GetValue(TreeViewMultiSelect.IsItemSelectedProperty);
        }

        public static void
        SetIsItemSelected(UIElement element, bool value) => element?.SetValue(TreeViewMultiSelect.IsItemSelectedProperty, value);
    }
}
