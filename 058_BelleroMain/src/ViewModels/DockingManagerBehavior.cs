/*
 * Connects an AvalonDock DockingManager's ActiveContentChanged, DocumentClosing and DocumentClosed
 * events to the matching handlers on a bound DockViewModel. Handlers are subscribed both when the
 * behavior attaches and whenever ViewModel changes, so they are connected whichever of the two
 * happens first. On a change, the old model's handlers are removed first so a replaced model stops
 * getting events. Detaching removes the current model's handlers.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using Xceed.Wpf.AvalonDock;

namespace Bellero.Main.ViewModels
{
    public class DockingManagerBehavior : Behavior<DockingManager>
    {
        /// <summary>
        /// Every change of this value runs ViewModelChangedCallback, which moves the event
        /// subscriptions from the old model to the new one.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
            typeof(DockViewModel), typeof(DockingManagerBehavior),
            new PropertyMetadata(null, ViewModelChangedCallback));

        static void ViewModelChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            DockingManagerBehavior views = dependencyObject as DockingManagerBehavior;
            // Before attachment there is no manager to subscribe to; OnAttached later subscribes
            // whatever model is set by then.
            if ((views == null) || (views.AssociatedObject == null)) return;
            DockViewModel oldItemsSourceModel = e.OldValue as DockViewModel;
            if (oldItemsSourceModel != null)
            {
                views.AssociatedObject.ActiveContentChanged -= oldItemsSourceModel.OnActiveContentChanged;
                views.AssociatedObject.DocumentClosing -= oldItemsSourceModel.OnDocumentClosing;
                views.AssociatedObject.DocumentClosed -= oldItemsSourceModel.OnDocumentClosed;
            }

            // A null new value leaves the manager with no model handlers, since the old ones were
            // removed above.
            if (views.ViewModel == null) return;
            // Removing before adding keeps one subscription per handler; removing an absent
            // handler does nothing, so a repeated call still gives one call per event.
            views.AssociatedObject.ActiveContentChanged -= views.ViewModel.OnActiveContentChanged;
            views.AssociatedObject.DocumentClosing -= views.ViewModel.OnDocumentClosing;
            views.AssociatedObject.DocumentClosed -= views.ViewModel.OnDocumentClosed;

            views.AssociatedObject.ActiveContentChanged += views.ViewModel.OnActiveContentChanged;
            views.AssociatedObject.DocumentClosing += views.ViewModel.OnDocumentClosing;
            views.AssociatedObject.DocumentClosed += views.ViewModel.OnDocumentClosed;
        }

        public DockViewModel ViewModel
        {
            get => (DockViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (ViewModel == null || AssociatedObject == null) return;
            // Same remove-then-add step, so a handler already added by the change callback is not
            // added twice.
            AssociatedObject.ActiveContentChanged -= ViewModel.OnActiveContentChanged;
            AssociatedObject.DocumentClosing -= ViewModel.OnDocumentClosing;
            AssociatedObject.DocumentClosed -= ViewModel.OnDocumentClosed;

            AssociatedObject.ActiveContentChanged += ViewModel.OnActiveContentChanged;
            AssociatedObject.DocumentClosing += ViewModel.OnDocumentClosing;
            AssociatedObject.DocumentClosed += ViewModel.OnDocumentClosed;
        }

        protected override void OnDetaching()
        {
            // Only the current model needs removing here, since earlier models were unsubscribed
            // when ViewModel changed.
            if (ViewModel != null && AssociatedObject != null)
            {
                AssociatedObject.ActiveContentChanged -= ViewModel.OnActiveContentChanged;
                AssociatedObject.DocumentClosing -= ViewModel.OnDocumentClosing;
                AssociatedObject.DocumentClosed -= ViewModel.OnDocumentClosed;
            }
            base.OnDetaching();
        }
    }
}
