/*
 * Makes a click on the auto-hide button inside an AvalonDock anchorable activate that anchorable.
 * On the first left-button release seen by the button, the handler detaches itself and walks up
 * the visual tree to the enclosing LayoutAnchorableControl. It then queues, at Send priority, the
 * setting of IsActive and IsSelected on that control's LayoutItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Bellero.ThemesShared.Controls;
using Microsoft.Xaml.Behaviors;
using Xceed.Wpf.AvalonDock.Controls;

namespace Bellero.ThemesShared {
    public class LayoutItemAutoHideActivateBehavior : Behavior<Button> {
        protected override void OnAttached() {
            base.OnAttached();
            this.AssociatedObject.PreviewMouseLeftButtonUp -= this.OnAutoHideButtonPreviewMouseLeftButtonUp;
            this.AssociatedObject.PreviewMouseLeftButtonUp += this.OnAutoHideButtonPreviewMouseLeftButtonUp;
        }
        private void OnAutoHideButtonPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // Detaching here makes the handler one-shot: later clicks on the same button are
            // ignored until OnAttached runs again.
            this.AssociatedObject.PreviewMouseLeftButtonUp -= this.OnAutoHideButtonPreviewMouseLeftButtonUp;
            var layoutAnchorable = 
                (sender as Button)?.GetVisualParent<LayoutAnchorableControl>();

            if (layoutAnchorable == null) {
                return;
            }

            //make sure the LayoutItem is active and selected this ensures that the 
            //DataContext of the document is set correctly
            Application.Current.Dispatcher.BeginInvoke(() =>
                                       {
                                           // Runs after the current mouse handling returns and
                                           // ahead of lower-priority queued work. The null checks
                                           // skip a control whose LayoutItem is not set.
                                           layoutAnchorable.LayoutItem?
                                                           .SetValue(LayoutItem.IsActiveProperty, true);
                                           layoutAnchorable.LayoutItem?
                                                           .SetValue(LayoutItem.IsSelectedProperty, true);
                                       },
                                       DispatcherPriority.Send);
        }
    }
}
