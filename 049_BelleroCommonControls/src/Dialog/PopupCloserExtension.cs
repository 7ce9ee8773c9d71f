using System.Windows;
using Bellero.Utilities;

namespace Bellero.CommonControls.Dialog
{
    [CoverageExclude]
    public static class PopupCloserExtension
    {
        #region Popup

        /// <summary>
        /// This Dependency Property is used to view the popup
        /// </summary>
        public static readonly DependencyProperty PopupCloseProperty = DependencyProperty.RegisterAttached(
            "PopupClose", typeof(bool), typeof(PopupCloserExtension),
            new PropertyMetadata(PopupVisibilityChanged));

        /// <summary>
        /// This method is used set the popup close property based on the value
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
        public static void SetPopupClose(DependencyObject obj, bool value)
        {
            obj.SetValue(PopupCloseProperty, value);
        }

        /// <summary>
        /// This Method is used to Enable the popup and show it
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">dependency property event args</param>
        private static void PopupVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var popWindow = d as Window;
            // Style and resize mode are applied on every change of the property, whether it
            // becomes true or false.
            popWindow?.SetResourceReference(FrameworkElement.StyleProperty, "WindowStyle");
            if (popWindow != null) popWindow.ResizeMode = ResizeMode.NoResize;

            if (popWindow != null && e.NewValue != null)
            {
                // Only an explicit false hides the window; true leaves it open.
                var isValueFalse = !(e.NewValue as bool? ?? true);
                if (isValueFalse)
                {
                    popWindow.Hide();
                    // The main window is enabled again because it is presumed disabled while the
                    // popup is shown.
                    if (Application.Current.MainWindow != null) Application.Current.MainWindow.IsEnabled = true;
                }
            }
        }

        #endregion
    }
}
