/*
 * Code-behind for the variable import message view; its only logic is a handler that closes the
 * hosting window.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.Variables.Views
{
    public partial class VariableImportMessageView : UserControl
    {
        public VariableImportMessageView() => InitializeComponent();

        /// <summary>
        /// Outside a window, GetWindow returns null and the call does nothing.
        /// </summary>
        private void CloseDialog(object sender, RoutedEventArgs e) => Window.GetWindow(this)?.Close();
    }
}
