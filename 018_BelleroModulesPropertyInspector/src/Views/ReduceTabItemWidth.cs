/*
 * Attached property that, set on a Grid inside a TabItem template, narrows the tab by setting
 * margins on named parts of that TabItem's template: 15 left and right on the selectionBorder
 * rectangle, and the same plus 3 top and bottom on the header presenter.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.ThemesShared.Controls;

namespace Bellero.Modules.PropertyInspector.Views
{
    public static class ReduceTabItemWidth
    {
        private static readonly double LeftRightMargin = 15.0;
        private static readonly double TopBottomMargin = 3.0;

        public static readonly DependencyProperty EnableTabItemWidthReductionProperty =
            DependencyProperty.RegisterAttached("EnableTabItemWidthReduction", typeof (bool), typeof (ReduceTabItemWidth),
                new FrameworkPropertyMetadata(false, OnTabItemWidthReductionEnabledChanged));

        /// <summary>
        /// Null elements read as false; the setter ignores null.
        /// </summary>
        public static bool GetEnableTabItemWidthReduction(UIElement element)
        {
            if (element == null)
                return false;

            return (bool) element.GetValue(EnableTabItemWidthReductionProperty);
        }

        public static void SetEnableTabItemWidthReduction(UIElement element, bool value)
        {
            element?.SetValue(EnableTabItemWidthReductionProperty, value);
        }

        private static void OnTabItemWidthReductionEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only Grid targets are handled; on other elements the property has no effect.
            if (!(d is Grid grid))
            {
                return;
            }

            // Sometimes the event fires before the parent TabItem is created.
            TabItem currTabItem = grid.GetVisualParent<TabItem>();
            // If no TabItem is found the margins are not applied, and the callback runs again only
            // when the value changes.
            if (currTabItem == null)
            {
                return;
            }

            // The new value is not read, so any change of the property applies the margins; a
            // missing or differently typed template part is skipped.
            if (currTabItem.Template.FindName("selectionBorder", currTabItem) is System.Windows.Shapes.Rectangle highlight)
            {
                highlight.Margin = new Thickness(LeftRightMargin, 0, LeftRightMargin, 0);
            }

            if (currTabItem.Template.FindName("header", currTabItem) is ContentPresenter header)
            {
                header.Margin = new Thickness(LeftRightMargin, TopBottomMargin, LeftRightMargin, TopBottomMargin);
            }
        }
    }
}
