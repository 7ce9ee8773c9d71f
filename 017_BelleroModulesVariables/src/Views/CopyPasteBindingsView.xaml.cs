/*
 * Code-behind for a user control that loads its XAML and closes the hosting window from a routed
 * event handler.
 */
using System.Windows;
using System.Windows.Controls;


namespace Bellero.Modules.Variables.Views
{
    /// <summary>
    /// Interaction logic for CopyPasteBindingsView.xaml
    /// </summary>
    public partial class CopyPasteBindingsView : UserControl
    {
        public CopyPasteBindingsView()
        {
            InitializeComponent();
        }

        private void CloseDialog(object sender, RoutedEventArgs e)
        {
            // Window.GetWindow returns null when the control is not inside a window; the
            // null-conditional call then skips Close.
            var parentWindow = Window.GetWindow(this);
            parentWindow?.Close();
        }
    }
}
