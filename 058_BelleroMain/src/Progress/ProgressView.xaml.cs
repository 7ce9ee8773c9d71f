/*
 * Lets the progress window close only when CanClose is set or the bound ProgressService has its
 * close button enabled. Otherwise closing is cancelled and the service's ShowPopup is raised. An
 * allowed close ends the service's progress, and once the window has closed the popup flag is
 * cleared.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Windows;
using Bellero.Core;

namespace Bellero.Main.Progress
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView
    {
        public ProgressView()
        {
            this.InitializeComponent();
        }

        public bool CanClose { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var viewModel = this.DataContext as ProgressService;
            if (viewModel != null && viewModel.IsCloseButtonEnabled)
            {
                this.CanClose = true;
            }

            // CanClose is set by EndProgressCore or by the enabled close button above; without
            // either, the close is cancelled.
            e.Cancel = !this.CanClose;
            if (e.Cancel && this.DataContext is ProgressService)
            {
                viewModel.ShowPopup = true;
            }
            else
            {
                // EndProgress hops to the application thread and does nothing if progress already
                // ended, as when EndProgressCore itself closed the window.
                viewModel?.EndProgress();
            }
            
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            var viewModel = this.DataContext as ProgressService;
            if (viewModel != null)
            {
                // Clears the popup that a cancelled close attempt may have raised.
                viewModel.ShowPopup = false;
            }

            base.OnClosed(e);
        }

    }
}
