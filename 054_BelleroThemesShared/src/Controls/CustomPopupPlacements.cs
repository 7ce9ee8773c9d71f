/*
 * Behavior that, when CustomPlacement is anything other than None, switches its Popup to custom
 * placement and positions it just below the target with right edges aligned. The first computed
 * placement is cached and reused while the popup stays open, and the Closed handler clears it so
 * the next opening recomputes. Attaching and property changes both go through
 * OnCustomPlacementChanged, which unhooks before rehooking.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;

namespace Bellero.ThemesShared.Controls
{
    public class CustomPopupPlacements : Behavior<Popup>
    {
        public static readonly DependencyProperty CustomPlacementProperty =
            DependencyProperty.Register(nameof(CustomPlacement), typeof(CustomPlacement),
                typeof(CustomPopupPlacements),
                new FrameworkPropertyMetadata(OnCustomPlacementChanged));

        CustomPopupPlacement[] _initialPlacement;

        public CustomPlacement CustomPlacement
        {
            get => (CustomPlacement) GetValue(CustomPlacementProperty);
            set => SetValue(CustomPlacementProperty, value);
        }

        private static CustomPopupPlacement[] GetRightToLeftBottomPlacement(Size popupSize,
            Size targetSize, Point offset)
        {
            // Example: a target 200 wide and 30 tall, a popup 120 wide and a zero offset give (80,
            // 30), so the popup's right edge meets the target's right edge just under it.
            var primaryPoint =
                new Point(targetSize.Width - popupSize.Width + offset.X, targetSize.Height + offset.Y);
            var customPlacement = new CustomPopupPlacement(primaryPoint, PopupPrimaryAxis.None);

            return new[] {customPlacement};
        }

        private static void OnCustomPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (CustomPopupPlacements) d;
            behavior.OnCustomPlacementChanged();
        }

        private void OnCustomPlacementChanged()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            // Clearing first keeps Closed subscribed once when the property changes repeatedly,
            // and leaves the popup unhooked for None.
            AssociatedObject.CustomPopupPlacementCallback = null;
            AssociatedObject.Closed -= OnClosed;

            if (CustomPlacement == CustomPlacement.None)
            {
                return;
            }

            AssociatedObject.Placement = PlacementMode.Custom;
            AssociatedObject.CustomPopupPlacementCallback = GetPlacement;
            AssociatedObject.Closed += OnClosed;
        }

        protected override void OnAttached()
        {
            OnCustomPlacementChanged();

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.CustomPopupPlacementCallback = null;
            AssociatedObject.Closed -= OnClosed;

            base.OnDetaching();
        }

        private CustomPopupPlacement[] GetPlacement(Size popupSize, Size targetSize, Point offset)
        {
            // Reusing the cached array keeps the popup where it first appeared even if sizes
            // change before it closes.
            if (_initialPlacement == null)
            {
                _initialPlacement = GetRightToLeftBottomPlacement(popupSize, targetSize, offset);
            }

            return _initialPlacement;
        }

        private void OnClosed(object sender, EventArgs e)
        {
            _initialPlacement = null;
        }
    }
}
