/*
 * Owns the single notification-area icon and switches its image, tooltip text and context menu to
 * match update state. The static constructor builds the hidden icon, two context menus and four
 * icon frames. ShowIcon picks a frame from UpdateManager state and records in the registry whether
 * it chose one, and RestoreIcon replays that record at startup. Clicks on the icon or its bold
 * menu entries either retry the update check or fill PopupManager's lists and open the main
 * window. Background download events swap in a downloading image while the main window is closed.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JaldeMex.SesuBrick;
using System.Windows.Media.Imaging;
using JaldeMex.SoftwareUpdate.Properties;
using JaldeMex.SoftwareUpdate.SystrayManagement;

namespace JaldeMex.SoftwareUpdate
{
    public static class SystrayManager
    {
        /// <summary>
        /// Registry value name shared by ShowIcon, HideIcon and RestoreIcon.
        /// </summary>
        private const string SettingIconWasVisible = "SystrayIconWasVisible";
        private static readonly NotifyIcon Icon;
        private static readonly BitmapFrame FrameNormal;
        private static readonly BitmapFrame FrameCritical;
        private static readonly BitmapFrame FrameNoConnection;
        private static readonly BitmapFrame FrameDownloading;
        private static readonly ContextMenu MenuConnectionOk;
        private static readonly ContextMenu MenuNoConnection;
        private static readonly ContextMenu MenuDownloading;

        /// <summary>
        /// Must be set for clicks to have any effect; the click handlers do nothing while it is
        /// null.
        /// </summary>
        public static ISesuMainWindow MainWindow { get; set; }

        static SystrayManager()
        {
            // The icon starts collapsed and appears only through ShowIcon, RestoreIcon or the
            // download-started handler.
            Icon = new NotifyIcon
            {
                IconVisibility = NotifyIconVisibility.Collapsed
            };
            Icon.MouseLeftButtonUp += Icon_MouseLeftButtonUp;

            MenuConnectionOk = new ContextMenu();
            var menuItem = new MenuItem
            {
                Header = Resources.Systray_About
            };
            menuItem.Click += menuShowAbout_Click;
            MenuConnectionOk.Items.Add(menuItem);

            menuItem = new MenuItem
            {
                Header = Resources.Systray_ShowDetails,
                FontWeight = FontWeights.Bold
            };
            menuItem.Click += menuShowDetails_Click;
            MenuConnectionOk.Items.Add(menuItem);

            // The downloading state reuses the same menu object, so an entry added to one appears
            // in both.
            MenuDownloading = MenuConnectionOk;

            MenuNoConnection = new ContextMenu();
            menuItem = new MenuItem
            {
                Header = Resources.Systray_About
            };
            menuItem.Click += menuShowAbout_Click;
            MenuNoConnection.Items.Add(menuItem);
            menuItem = new MenuItem
            {
                Header = Resources.PopupManager_CheckAgainForUpdates,
                FontWeight = FontWeights.Bold
            };
            menuItem.Click += menuCheckAgainForUpdates_Click;
            MenuNoConnection.Items.Add(menuItem);

            // If loading throws, the error is only logged and frames not yet created stay null.
            // ShowIcon then picks a null frame and leaves the image and visibility as they were,
            // though it still changes text and menu.
            try
            {
                var resourceLocater = new Uri("pack://application:,,,/Images/SESU.ico", UriKind.RelativeOrAbsolute);
                FrameNormal = BitmapFrame.Create(resourceLocater);

                resourceLocater = new Uri("pack://application:,,,/Images/SystrayCritical.ico", UriKind.RelativeOrAbsolute);
                FrameCritical = BitmapFrame.Create(resourceLocater);

                resourceLocater = new Uri("pack://application:,,,/Images/SystrayNoConnection2.ico", UriKind.RelativeOrAbsolute);
                FrameNoConnection = BitmapFrame.Create(resourceLocater);

                resourceLocater = new Uri("pack://application:,,,/Images/SystrayDownloading.ico", UriKind.RelativeOrAbsolute);
                FrameDownloading = BitmapFrame.Create(resourceLocater);

            }
            catch (IOException ex)
            {
                Global.Log.Error("IOException when creating systray icons", ex);

            }
            catch (Exception ex)
            {
                Global.Log.Error("Exception when creating systray icons", ex);
            }
        }

        internal static void InitializeEvents()
        {
            // Subscribes only when a WPF Application exists; otherwise download events never
            // change the icon.
            if (Application.Current != null)
            {
                DownloadManager.DownloadWorkerStarted += HandlerDownloadWorkerStarted;
                DownloadManager.DownloadWorkerCompleted += HandlerDownloadWorkerCompleted;
            }
        }

        private static void HandlerDownloadWorkerStarted(object sender, EventArgs e)
        {
            // While the main window is open the icon is left alone; otherwise it switches to the
            // downloading image, text and menu.
            if (JaldeMex.SoftwareUpdate.MainWindow.IsMainWindowClosed)
            {
                Icon.Icon = FrameDownloading;
                string toolTipText = Resources.General_SesuProductName + "\n" + Resources.Systray_DownloadsStartedInTheBackground; 
                if (toolTipText.Length > 127)
                {
                    toolTipText = toolTipText.Substring(0, 127);
                }
                Icon.Text = toolTipText;
                Icon.ContextMenu = MenuDownloading;
                Icon.IconVisibility = NotifyIconVisibility.Visible;
            }
        }

        private static void HandlerDownloadWorkerCompleted(object sender, EventArgs e)
        {
            // Hides the icon only if it still shows the downloading image; if ShowIcon has since
            // set another state, that state stays visible.
            if (Icon.Icon == FrameDownloading)
            {
                Icon.IconVisibility = NotifyIconVisibility.Collapsed;
            }
        }

        /// <summary>
        /// Both bold menu entries act exactly like a left click on the icon, with null event args.
        /// </summary>
        static void menuShowDetails_Click(object sender, RoutedEventArgs e)
        {
            Icon_MouseLeftButtonUp(sender, null);
        }

        static void menuCheckAgainForUpdates_Click(object sender, RoutedEventArgs e)
        {
            Icon_MouseLeftButtonUp(sender, null);
        }

        static void menuShowAbout_Click(object sender, RoutedEventArgs e)
        {
            if (MainWindow != null)
            {
                MainWindow.ShowAbout();
            }
        }

        /// <summary>
        /// After a failed last check this retries the check; after a successful one it fills all
        /// three PopupManager lists without the fully-downloaded filter and opens the main window.
        /// Either way, any open popup is closed afterwards.
        /// </summary>
        static void Icon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MainWindow != null)
            {
                if (UpdateManager.LastCheckForUpdatesResult != CheckForUpdatesResult.Success)
                {
                    MainWindow.CheckAgainForUpdates();
                }
                else
                {
                    PopupManager.Instance.FillUpdatesToBeShownInPopup(InformOnUpdateKind.InformOnNewCritical
                                                                      | InformOnUpdateKind.InformOnAvailableCritical
                                                                      | InformOnUpdateKind.InformOnNewNormal);
                    MainWindow.ShowWindow(true);
                }
                PopupManager.Instance.ClosePopup();
            }
        }

        public static void ShowIcon()
        {
            // The order of checks is critical updates, then any available update, then a failed
            // last check. When none applies the icon is not hidden, but false is recorded, so the
            // next RestoreIcon keeps it collapsed.
            BitmapFrame icon = null;
            if (UpdateManager.HasCriticalUpdates)
            {
                icon = FrameCritical;
                Icon.Text = Resources.General_SesuProductName + "\n" + Resources.Systray_CriticalUpdatesAvailable;
                Icon.ContextMenu = MenuConnectionOk;
            }
            else if (UpdateManager.AvailableUpdates.Count > 0)
            {
                icon = FrameNormal;
                Icon.Text = Resources.General_SesuProductName + "\n" + Resources.Systray_UpdatesAvailable;
                Icon.ContextMenu = MenuConnectionOk;
            }
            else if (UpdateManager.LastCheckForUpdatesResult != CheckForUpdatesResult.Success)
            {
                icon = FrameNoConnection;
                Icon.Text = Resources.General_SesuProductName + "\nNo connection to FNC server";
                Icon.ContextMenu = MenuNoConnection;
            }


            if (icon != null)
            {
                Icon.Icon = icon;
                Icon.IconVisibility = NotifyIconVisibility.Visible;
            }

            // Records whether a frame was chosen; RestoreIcon reads this on the next start.
            RegistryUtilities.WriteSettingToRegistry(SettingIconWasVisible, icon != null);
        }

        public static void HideIcon()
        {
            Icon.IconVisibility = NotifyIconVisibility.Collapsed;
            RegistryUtilities.WriteSettingToRegistry(SettingIconWasVisible, false);
        }

        /// <summary>
        /// Restores the icon from the last state before start. If the state cannot be found in Registry then the icon will not be shown.
        /// </summary>
        public static void RestoreIcon()
        {
            // Reads false when the value is missing.
            bool iconWasVisible = RegistryUtilities.ReadSettingFromRegistry(SettingIconWasVisible, false);

            Global.Log.Info("RestoreIcon: iconWasVisible=" + iconWasVisible);

            if (iconWasVisible)
            {
                ShowIcon();
            }
            else
            {
                Icon.IconVisibility = NotifyIconVisibility.Collapsed;
            }
        }
    }
}
