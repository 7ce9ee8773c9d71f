/*
 * Hosts a progress view whose DataContext may be an IProgressBarViewModel. The Cancel button
 * forwards to the view model's CancelCommand. A close request made while the operation is open or
 * its popup is showing is refused, and the popup is shown instead.
 */
using Bellero.Infrastructure.ProgressBar;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Infrastructure.Dialogs
{
    /// <summary>
    /// Interaction logic for CancelCloseWindow.xaml
    /// </summary>
    public partial class CancelCloseWindow : Window
    {
        /// <summary>
        /// Set after the first ContentRendered so that the measure is invalidated only once.
        /// </summary>
        private bool IsContentResized;
        public CancelCloseWindow()
        {
            this.InitializeComponent();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as IProgressBarViewModel;
            if (viewModel != null)
            {
                viewModel.CancelCommand.Execute();
            }
        }

        private void UserControlDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var viewModel = this.DataContext as IProgressBarViewModel;
            if (viewModel != null)
            {
                // Either flag keeps the window open. If the DataContext is some other type or is
                // missing, closing goes ahead normally.
                if (viewModel.IsOpen || viewModel.ShowPopup)
                {
                    viewModel.ShowPopup = true;
                    e.Cancel = true;
                }
            }
        }

        private void WindowDialog_ContentRendered(object sender, EventArgs e)
        {
            if (!this.IsContentResized)
            {
                // invalidating measure forces the window to optimize it's size for the new content
                this.InvalidateMeasure();

                this.IsContentResized = true;
            }
        }
    }
}
