/*
 * Prepares a progress bar view without showing any window. When the view is a ProgressBarView, it
 * disables the main window, if there is one, and binds the given view model as the view's
 * DataContext.
 */
namespace Bellero.Infrastructure.Services
{
    using System.Windows;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Infrastructure.ProgressBar;
    using Bellero.Utilities;

    public class ProgressBarService : IProgressBarService
    {
        [CoverageExcludeAttribute("As it has dialog show method")]
        public void ShowProgressBar(ViewInfo viewInfo, bool isShowDialog)
        {
            FrameworkElement frameworkElement = viewInfo.View as FrameworkElement;
            ProgressBarView view = viewInfo.View as ProgressBarView;
            if (view != null)
            {
                if (Application.Current.MainWindow != null)
                {
                    // Blocks input to the whole main window while the progress view is up.
                    Application.Current.MainWindow.IsEnabled = false;
                }

                if (frameworkElement != null && viewInfo.ViewModel != null)
                {
                    view.DataContext = viewInfo.ViewModel;
                }
            }
        }
    }
}
