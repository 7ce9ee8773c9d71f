using System.Windows;
using JaldeMex.BrandIdentity.AboutBox;

namespace Bellero.Themes.SplashScreen
{
    /// <summary>
    /// Fits the brand's windows into the designer's look: the application's window style and the main window as owner.
    /// </summary>
    public static class SplashScreenHelper
    {
        private const string WindowStyleKey = "WindowStyle";

        /// <summary>Prepares the about box for <paramref name="aboutViewModel"/> before it is shown.</summary>
        public static void ConditionAboutBox(AboutDialog aboutDialog, IAboutViewModel aboutViewModel)
        {
            var application = Application.Current;
            if (application?.TryFindResource(WindowStyleKey) is Style style && style.TargetType.IsInstanceOfType(aboutDialog))
            {
                aboutDialog.Style = style;
            }

            if (application?.MainWindow != null && !ReferenceEquals(application.MainWindow, aboutDialog))
            {
                aboutDialog.Owner = application.MainWindow;
            }

            aboutDialog.Title = aboutViewModel.SoftwareInfo.Name;
        }
    }
}
