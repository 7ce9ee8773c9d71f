/*
 * A startup module that shows the splash window unless the showSplash flag passed to its
 * constructor is false. OnInitialized opens the window with the application name from app
 * settings, subscribes to progress events and hooks the main window's ContentRendered. Progress
 * events add their step to the bar until that render. The render handler then detaches,
 * unsubscribes and closes the window. Progress events arriving before OnInitialized, or with
 * splash disabled, change nothing.
 */
using System;
using System.Configuration;
using System.Windows;
using Bellero.Core.Events;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using JaldeMex.BrandIdentity.Windows;
using Prism.Ioc;
using Prism.Modularity;

namespace Bellero.Modules.SplashScreen
{
    /// <summary>
    /// Shows the splash screen while the designer starts: each <see cref="SplashProgressUpdateEventArgs"/> moves its bar
    /// on by the value it carries, and the splash closes once the shell has rendered its content.
    /// </summary>
    public class SplashScreenModule : IModule
    {
        private readonly IEventManager _eventManager;
        private readonly IUIServiceProvider _uiServiceProvider;
        private readonly bool _showSplash;
        private readonly string _loadingText;
        private SplashScreenWindow _splashWindow;

        public SplashScreenModule(IEventManager eventManager, IUIServiceProvider uiServiceProvider, bool showSplash, string loadingText)
        {
            _eventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
            _uiServiceProvider = uiServiceProvider;
            _showSplash = showSplash;
            _loadingText = loadingText;
        }

        /// <summary>
        /// Registers nothing; the module acts only in OnInitialized.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            if (!_showSplash)
            {
                return;
            }

            _splashWindow = new SplashScreenWindow(ConfigurationManager.AppSettings["InstalledAppName"], _loadingText);
            _eventManager.Subscribe<SplashProgressUpdateEventArgs>(OnSplashProgressUpdate);
            // When no main window exists yet, no ContentRendered handler is attached to close the
            // splash.
            var shell = Application.Current?.MainWindow;
            if (shell != null)
            {
                shell.ContentRendered += OnShellContentRendered;
            }

            _splashWindow.Show();
        }

        private void OnSplashProgressUpdate(SplashProgressUpdateEventArgs args)
        {
            if (args != null && _splashWindow != null)
            {
                // The value is a step: from 40, an event carrying 15 moves the bar to 55.
                _splashWindow.UpdateProgress(_splashWindow.ValueCompleted + args.ProgressValue, args.ProgressMessage ?? _loadingText);
            }
        }

        /// <summary>
        /// Detaching first makes this run once. Unsubscribing stops events from reaching the closed
        /// window, and clearing the field makes the progress guard skip any update that still
        /// arrives.
        /// </summary>
        private void OnShellContentRendered(object sender, EventArgs e)
        {
            ((Window)sender).ContentRendered -= OnShellContentRendered;
            _eventManager.Unsubscribe<SplashProgressUpdateEventArgs>(OnSplashProgressUpdate);
            _splashWindow?.Close();
            _splashWindow = null;
        }
    }
}
