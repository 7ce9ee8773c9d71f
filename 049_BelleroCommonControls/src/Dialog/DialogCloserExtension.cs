using System.Windows;
using Bellero.Utilities;

namespace Bellero.CommonControls.Dialog
{
    /// <summary>
    /// This static class is used to close the popup based on false
    /// </summary>
    [CoverageExclude]
    public static class DialogCloserExtension
    {
        /// <summary>
        /// This dependency property object is used to identify the dependency property for popup closing
        /// </summary>
        public static readonly DependencyProperty DialogResultProperty = DependencyProperty.RegisterAttached(
          "DialogResult",
          typeof(bool?),
          typeof(DialogCloserExtension),
          new PropertyMetadata(DialogResultChanged));

        /// <summary>
        /// This method is used to set the dialog result based on the property modified for popup closing
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }

        /// <summary>
        /// This method is an overriding method which is called on popup closing
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">dependency property event args</param>
        private static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as Window;

            // WPF allows DialogResult to be set only on a loaded window shown as a dialog; a null
            // value is ignored, so setting null never closes the window.
            if (window != null && e.NewValue != null && window.IsLoaded)
            {
                window.DialogResult = e.NewValue as bool?;
            }
        }
    }
}
