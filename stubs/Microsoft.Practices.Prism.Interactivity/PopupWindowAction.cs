// Stand-in for Prism 5's Microsoft.Practices.Prism.Interactivity.PopupWindowAction (outside library, not served by
// NuGet): shows the notification of an interaction request in a window and calls the request back when it closes.
using System;
using System.Windows;
using System.Windows.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Microsoft.Practices.Prism.Interactivity
{
    public class PopupWindowAction : TriggerAction<FrameworkElement>
    {
        public static readonly DependencyProperty WindowContentProperty = DependencyProperty.Register(
            "WindowContent", typeof(FrameworkElement), typeof(PopupWindowAction), new PropertyMetadata(null));

        public static readonly DependencyProperty IsModalProperty = DependencyProperty.Register(
            "IsModal", typeof(bool), typeof(PopupWindowAction), new PropertyMetadata(false));

        public static readonly DependencyProperty CenterOverAssociatedObjectProperty = DependencyProperty.Register(
            "CenterOverAssociatedObject", typeof(bool), typeof(PopupWindowAction), new PropertyMetadata(false));

        /// <summary>The view shown in the window; without one the notification's content is shown.</summary>
        public FrameworkElement WindowContent
        {
            get => (FrameworkElement)GetValue(WindowContentProperty);
            set => SetValue(WindowContentProperty, value);
        }

        public bool IsModal
        {
            get => (bool)GetValue(IsModalProperty);
            set => SetValue(IsModalProperty, value);
        }

        public bool CenterOverAssociatedObject
        {
            get => (bool)GetValue(CenterOverAssociatedObjectProperty);
            set => SetValue(CenterOverAssociatedObjectProperty, value);
        }

        protected override void Invoke(object parameter)
        {
            if (!(parameter is InteractionRequestedEventArgs args))
            {
                return;
            }

            var window = GetWindow(args.Context);
            if (window == null)
            {
                return;
            }

            var callback = args.Callback;
            EventHandler closed = null;
            closed = (o, e) =>
            {
                window.Closed -= closed;
                window.Content = null;
                callback?.Invoke();
            };
            window.Closed += closed;

            if (CenterOverAssociatedObject && AssociatedObject != null)
            {
                SizeChangedEventHandler sizeHandler = null;
                sizeHandler = (o, e) =>
                {
                    window.SizeChanged -= sizeHandler;
                    var view = AssociatedObject;
                    var center = view.PointToScreen(new Point(view.ActualWidth / 2, view.ActualHeight / 2));
                    window.Left = center.X - (window.ActualWidth / 2);
                    window.Top = center.Y - (window.ActualHeight / 2);
                };
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.SizeChanged += sizeHandler;
            }

            if (IsModal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }

        /// <summary>The window that shows <paramref name="notification"/>; its content is prepared for it.</summary>
        protected virtual Window GetWindow(INotification notification)
        {
            Window window;
            if (WindowContent != null)
            {
                window = new Window { Content = WindowContent, SizeToContent = SizeToContent.WidthAndHeight };
                PrepareContentForWindow(notification, window);
            }
            else
            {
                // Without WindowContent, this stub puts the notification's Content in a plain
                // window. Prism 5 shows its default window instead: a confirmation window with OK
                // and Cancel for an IConfirmation, and a notification window otherwise.
                window = new Window { Content = notification.Content, SizeToContent = SizeToContent.WidthAndHeight };
            }

            window.Title = notification.Title;
            if (AssociatedObject != null)
            {
                window.Owner = Window.GetWindow(AssociatedObject);
            }

            return window;
        }

        /// <summary>Gives the content (view or its view model) the notification and the way to close the window.</summary>
        protected virtual void PrepareContentForWindow(INotification notification, Window wrapperWindow)
        {
            if (WindowContent == null)
            {
                return;
            }

            if (WindowContent.DataContext == null)
            {
                WindowContent.DataContext = notification;
            }

            Action finish = () => wrapperWindow.Close();
            if (WindowContent is IInteractionRequestAware viewAware)
            {
                viewAware.Notification = notification;
                viewAware.FinishInteraction = finish;
            }

            if (WindowContent.DataContext is IInteractionRequestAware modelAware)
            {
                modelAware.Notification = notification;
                modelAware.FinishInteraction = finish;
            }
        }
    }
}
