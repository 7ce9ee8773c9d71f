/*
 * Code-behind that adds a Ctrl+D shortcut on the main window which runs the DownloadViewModel's
 * TransferCommand.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Bellero.Modules.Download.ViewModels;
using Bellero.Shared.Helpers;
using Bellero.UI.Shared.Helpers;
using CoverageExcludeAttribute = Bellero.Shared.Helpers.CoverageExcludeAttribute;

namespace Bellero.Modules.Download.Views
{
    /// <summary>
    /// Interaction logic for DownloadView.xaml
    /// </summary>
    public partial class DownloadView : UserControl
    {
        public DownloadView()
        {
            InitializeComponent();
            // The handler is attached only if a main window exists when the view is constructed;
            // otherwise the shortcut is not available.
            if (System.Windows.Application.Current.MainWindow != null)
                System.Windows.Application.Current.MainWindow.KeyDown += ApplicationKeyDown;
        }

        [CoverageExclude("No need for test case as this code is already tested. Only added keyboard shortcut")]
        private void ApplicationKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyboardHelper.IsOnlyControl() && e.Key == Key.D)
            {
                var viewModel = DataContext as DownloadViewModel;
                if (viewModel != null)
                    if (viewModel.TransferCommand?.CanExecute(null) == true)
                    {
                        e.Handled = true;
                        viewModel.TransferCommand?.Execute(null);
                    }
            }
        }
    }
}
