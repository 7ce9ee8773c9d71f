/*
 * Builds the popup window for a Prism interaction request by asking an IDialogService, resolved
 * from a Unity container stored as the application resource "IocContainer", for a dialog window
 * that hosts WindowContent. It then copies the notification title and this action's bindable
 * resize mode and minimum size onto that window. When the container, the service or the returned
 * window is missing, GetWindow returns null instead of a window.
 */
using System.Windows;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Unity;

namespace Bellero.Infrastructure.Interactivity
{
    public class OwneredPopupWindowAction : PopupWindowAction
    {
        /// <summary>
        /// Looked up once when the action is created; if no resource has that key or it is not an
        /// IUnityContainer, the field stays null and every GetWindow call yields null.
        /// </summary>
        private readonly IUnityContainer ioc = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
        
        public static readonly DependencyProperty OwnerWindowProperty =
            DependencyProperty.Register(nameof(OwnerWindow), typeof(Window), typeof(OwneredPopupWindowAction),
                new PropertyMetadata(null));

        public static readonly DependencyProperty ResizeModeProperty =
            DependencyProperty.Register(nameof(ResizeMode), typeof(ResizeMode), typeof(OwneredPopupWindowAction),
                new PropertyMetadata(ResizeMode.CanResize));

        public static readonly DependencyProperty MinWidthProperty =
            DependencyProperty.Register(nameof(MinWidth), typeof(int), typeof(OwneredPopupWindowAction),
                new PropertyMetadata(0));

        public static readonly DependencyProperty MinHeightProperty =
            DependencyProperty.Register(nameof(MinHeight), typeof(int), typeof(OwneredPopupWindowAction),
                new PropertyMetadata(0));

        public ResizeMode ResizeMode
        {
            get => (ResizeMode) GetValue(ResizeModeProperty);
            set => SetValue(ResizeModeProperty, value);
        }
        
        public int MinWidth
        {
            get => (int) GetValue(MinWidthProperty);
            set => SetValue(MinWidthProperty, value);
        }
        
        public int MinHeight
        {
            get => (int) GetValue(MinHeightProperty);
            set => SetValue(MinHeightProperty, value);
        }

        public Window OwnerWindow
        {
            get => (Window) GetValue(OwnerWindowProperty);
            set => SetValue(OwnerWindowProperty, value);
        }

        protected override Window GetWindow(INotification notification)
        {
            // The content's own DataContext wins; when WindowContent or its DataContext is null,
            // the notification itself becomes the window's data context.
            Window window = ioc?.Resolve<IDialogService>()
                ?.GetDialogWindow(WindowContent, WindowContent?.DataContext ?? notification, notification);

            if (window == null)
            {
                return null;
            }

            window.Title = notification.Title;
            window.ResizeMode = ResizeMode;
            // Both minimums default to 0, which leaves the window unconstrained unless the markup
            // sets them; the int values widen to the window's double properties.
            window.MinWidth = MinWidth;
            window.MinHeight = MinHeight;
            
            return window;
        }
    }
}
