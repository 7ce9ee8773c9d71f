/*
 * Decides which update notification to show near the system tray and displays it as a WPF Popup.
 * Callers go through the singleton. InformOnUpdates first calls FillUpdatesToBeShownInPopup, which
 * rebuilds three lists (new critical, available critical, new normal) from
 * UpdateManager.AvailableUpdates. It then either shows a ready-to-install popup for a single
 * downloaded update, or lets PopupUpdatesAvailable read those same lists through the read-only
 * properties. ShowContent replaces any open popup, places it at a point derived from AppBarInfo's
 * work area and scaled by the display factor, and asks SystrayManager to show the tray icon.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System;
using System.Windows;
using System.Windows.Interop;
using JaldeMex.SesuBrick;
using System.Drawing;
using System.Windows.Media;
using JaldeMex.SoftwareUpdate.Popups;
using Point = System.Windows.Point;

namespace JaldeMex.SoftwareUpdate
{
    public class PopupManager
    {
        /// <summary>
        /// Static, so only one popup is referenced at a time: ShowContent closes the previous one
        /// before assigning a new one, and ClosePopup sets it back to null.
        /// </summary>
        static Popup _popup;

        public static PopupManager Instance { get { return _instance; } }

        /// <summary>
        /// These three lists are rebuilt on every FillUpdatesToBeShownInPopup call.
        /// PopupUpdatesAvailable.UpdateContent reads them through the public read-only wrappers, so
        /// the fill must happen before UpdateContent runs.
        /// </summary>
        List<ISesuUpdate> _newCriticalUpdates = new List<ISesuUpdate>();
        List<ISesuUpdate> _availableCriticalUpdates = new List<ISesuUpdate>();
        List<ISesuUpdate> _newNormalUpdates = new List<ISesuUpdate>();

        /// <summary>
        /// NaN marks the scale as not yet measured. GetDeviceCoordinates replaces it once a
        /// presentation source is available and reuses it from then on.
        /// </summary>
        double _scalingFactor = double.NaN;

        /// <summary>
        /// Private so that Instance, created by the static initializer of _instance, is the only
        /// object of this class.
        /// </summary>
        PopupManager()
        {
        }

        /// <summary>
        /// Both error popups use the PopupViewModel singleton as data context and go through
        /// ShowContent, which replaces any popup already open.
        /// </summary>
        public void ShowCheckForUpdatesFailed()
        {
            PopupCheckForUpdatesFailed p = new PopupCheckForUpdatesFailed();
            p.DataContext = PopupViewModel.Instance;
            ShowContent(p);
        }

        public void ShowDiskSpaceViolated()
        {
            PopupDiskSpaceViolated p = new PopupDiskSpaceViolated();
            p.DataContext = PopupViewModel.Instance;
            ShowContent(p);
        }

        /// <summary>
        /// Shows nothing when the update is null or has no title, because the title is passed on
        /// through PopupViewModel.UpdateTitleForNextPopup.
        /// </summary>
        public void ShowImplicitDownloadError(ISesuUpdate update)
        {
            if (update != default(ISesuUpdate)
                && !string.IsNullOrEmpty(update.Title))
            {
                PopupImplicitDownloadError p = new PopupImplicitDownloadError();
                PopupViewModel.Instance.UpdateTitleForNextPopup = update.Title;
                p.DataContext = PopupViewModel.Instance;
                ShowContent(p);
            }
        }


        /// <summary>
        /// Shows at most one popup. With exactly one matching update that is fully downloaded, that
        /// update is marked as seen and shown on its own. In every other case, including a single
        /// update that is not yet downloaded, the multi-update popup is built and shown only if
        /// UpdateContent filled a section. Example: kind asks for new critical and new normal, and
        /// only one new normal update matches and it is downloaded, so the single ready-to-install
        /// popup appears.
        /// </summary>
        public void InformOnUpdates(InformOnUpdateKind kind, bool showFullyDownloadedOnly)
        {
            UserControl userControl = null;

            FillUpdatesToBeShownInPopup(kind, showFullyDownloadedOnly);

            // Count of new/downloaded updates is 1, but also no available updates thus new updates=downloaded updates
            if (_newCriticalUpdates.Count + _availableCriticalUpdates.Count + _newNormalUpdates.Count == 1) 
            {
                // Exactly one list holds one element here, so the first non-empty list supplies
                // it.
                ISesuUpdate update = null;
                if (_newCriticalUpdates.Count > 0)
                {
                    update = _newCriticalUpdates[0];
                }
                else if (_availableCriticalUpdates.Count > 0)
                {
                    update = _availableCriticalUpdates[0];
                }
                else if (_newNormalUpdates.Count > 0)
                {
                    update = _newNormalUpdates[0];
                }

                if (update != null && UpdateManagerPersistent.IsFullyDownloaded(update))
                {
                    // Exposed through SuccessfulDownloadedSingle and set before ShowContent, so
                    // the property already holds this update when the popup opens.
                    SuccessfulDownloadedSingle = update;
                    UpdateManagerPersistent.SetToAlreadySeen(update);
                    userControl = new PopupReadyToInstallSingle();
                    userControl.DataContext = PopupViewModel.Instance;
                    ShowContent(userControl);
                }
            }

            // Still null when the total was not one or the single update is not fully downloaded.
            if (userControl == null)
            {
                PopupUpdatesAvailable popup = new PopupUpdatesAvailable();
                popup.DataContext = PopupViewModel.Instance;
                // UpdateContent reads the lists just filled and returns false when no requested
                // section had updates; then no popup is shown.
                bool filled = popup.UpdateContent(kind);
                if (filled)
                {
                    ShowContent(popup);
                }
            }
        }

        private void ShowContent(UIElement content)
        {                        
            // Closing the old popup first keeps only one notification on screen; a fresh Popup is
            // created rather than the old one being reused.
            if (_popup != null)
            {
                _popup.IsOpen = false;
                _popup = null;
            }

            _popup = new Popup();
            _popup.AllowsTransparency = true; // We use rounded corners for the Border lets set allow Transparency to True
            _popup.PopupAnimation = PopupAnimation.Slide;//Let smooth at Appear and Disappear
            _popup.Child = content;
            // AbsolutePoint makes HorizontalOffset and VerticalOffset screen positions instead of
            // offsets from a target element.
            _popup.Placement = PlacementMode.AbsolutePoint;
            _popup.StaysOpen = true;

            Point pt = GetTrayLocation();
            // The tray point comes from a System.Drawing.Rectangle; GetDeviceCoordinates rescales
            // it by the display factor before it is used as an offset.
            pt = GetDeviceCoordinates(pt);

            // Shifted one unit up and left of the computed corner.
            _popup.HorizontalOffset = pt.X - 1;
            _popup.VerticalOffset = pt.Y - 1;                        
            _popup.IsOpen = true;

            // The tray icon is shown again with each popup, so its image, tooltip and menu follow
            // the current update state.
            SystrayManager.ShowIcon();
        }

        public void ClosePopup()
        {
            if (_popup != null)
            {
                _popup.IsOpen = false;
                _popup = null;
                // Only done while a popup is open; afterwards the combined list reads null until
                // the next fill.
                UpdatesToBeShownInPopup = null;
            }
        }


        /// <summary>
        /// Each getter wraps the list current at call time. Read it after
        /// FillUpdatesToBeShownInPopup rather than keeping an older wrapper, because that wrapper
        /// refers to a list which the next fill clears.
        /// </summary>
        public ReadOnlyCollection<ISesuUpdate> NewCriticalUpdates
        {
            get
            {
                return _newCriticalUpdates.AsReadOnly();
            }
        }

        public ReadOnlyCollection<ISesuUpdate> AvailableCriticalUpdates
        {
            get
            {
                return _availableCriticalUpdates.AsReadOnly();
            }
        }

        public ReadOnlyCollection<ISesuUpdate> NewNormalUpdates
        {
            get
            {
                return _newNormalUpdates.AsReadOnly();
            }
        }

        public ISesuUpdate SuccessfulDownloadedSingle { get; private set; }

        /// <summary>
        /// Holds the three lists joined in the order new critical, available critical, new normal;
        /// null after ClosePopup.
        /// </summary>
        public ReadOnlyCollection<ISesuUpdate> UpdatesToBeShownInPopup { get; private set; }

        
        /// <summary>
        /// kind is a flag set. Each flag present replaces its list with a fresh query, and each
        /// absent flag leaves its list empty after the Clear calls. Example: InformOnNewCritical |
        /// InformOnNewNormal leaves the available-critical list empty.
        /// </summary>
        public void FillUpdatesToBeShownInPopup(InformOnUpdateKind kind, bool showFullyDownloadedOnly = false)
        {
            _newCriticalUpdates.Clear();
            _availableCriticalUpdates.Clear();
            _newNormalUpdates.Clear();

            if ((kind & InformOnUpdateKind.InformOnNewCritical) == InformOnUpdateKind.InformOnNewCritical)
            {
                _newCriticalUpdates = GetUpdates(true, true, showFullyDownloadedOnly);
            }

            if ((kind & InformOnUpdateKind.InformOnAvailableCritical) == InformOnUpdateKind.InformOnAvailableCritical)
            {
                _availableCriticalUpdates = GetUpdates(true, false, showFullyDownloadedOnly);
                if (showFullyDownloadedOnly)
                {
                    // In fully-downloaded-only mode, available critical updates that are not
                    // allowed for implicit download are appended too, whatever their download
                    // state.
                    AddNotImplicitDownloadableCriticalUpdates();
                }
            }

            if ((kind & InformOnUpdateKind.InformOnNewNormal) == InformOnUpdateKind.InformOnNewNormal)
            {
                _newNormalUpdates = GetUpdates(false, true, showFullyDownloadedOnly);
            }

            List<ISesuUpdate> updatesToBeShownInPopup = new List<ISesuUpdate>();
            updatesToBeShownInPopup.AddRange(_newCriticalUpdates);
            updatesToBeShownInPopup.AddRange(_availableCriticalUpdates);
            updatesToBeShownInPopup.AddRange(_newNormalUpdates);
            this.UpdatesToBeShownInPopup = updatesToBeShownInPopup.AsReadOnly();
        }

        /// <summary>
        /// Uses the same critical and not-new test as GetUpdates(true, false, ...), but replaces
        /// the download check with the implicit-download permission.
        /// </summary>
        private void AddNotImplicitDownloadableCriticalUpdates()
        {
            foreach (ISesuUpdate update in UpdateManager.AvailableUpdates)
            {
                bool isNew = UpdateManagerPersistent.IsNew(update);
                bool isCritical = update.Severity == SeverityType.High;

                if (isCritical && !isNew)  // is an available critical
                {
                    if (!UpdateManagerPersistent.IsAllowedForImplicitDownload(update))
                    {
                        _availableCriticalUpdates.Add(update);
                    }
                }
            }
        }

        /// <summary>
        /// Filters UpdateManager.AvailableUpdates in their order: critical means Severity is High,
        /// newness comes from UpdateManagerPersistent, and with showFullyDownloadedOnly only fully
        /// downloaded or Virtual updates pass. Example: (true, false, true) keeps a High-severity
        /// update that was already seen and is fully downloaded, and drops it while it is still
        /// downloading and not Virtual.
        /// </summary>
        private List<ISesuUpdate>  GetUpdates(bool shouldBeCritical, bool shouldBeNew, bool showFullyDownloadedOnly)
        {
            List<ISesuUpdate> updates = new List<ISesuUpdate>();
            foreach (ISesuUpdate update in UpdateManager.AvailableUpdates)
            {
                bool isNew = UpdateManagerPersistent.IsNew(update);
                bool isCritical = update.Severity == SeverityType.High;
                
                // Amounts to isCritical == shouldBeCritical; the newness test below works the same
                // way.
                if ((isCritical && shouldBeCritical) || (!isCritical && !shouldBeCritical)) // Is critical ?
                {
                    if ((isNew && shouldBeNew) || (!isNew && !shouldBeNew))   // is new ?
                    {
                        if (!showFullyDownloadedOnly // Add if not only fully downloaded should be shown
                            || (showFullyDownloadedOnly
                                && (UpdateManagerPersistent.IsFullyDownloaded(update) || update.UpdateType == UpdateType.Virtual))) // or only fully downloaded and is fully downloaded
                        {
                            updates.Add(update);
                        }
                    }
                }
            }
            return updates;
        }

        /// <summary>
        /// If WPF SystemParameters.PrimaryScreenHeight is not used in a 100% scaling then we have to calculate it to a "real" Screen size 
        /// </summary>
        private Point GetDeviceCoordinates(Point point)
        {
            // Defaults to 1. With no window handle or composition target, the point comes back
            // unchanged and the cache stays NaN, so a later call tries again.
            double factor = 1;
            if (double.IsNaN(_scalingFactor))
            {
                IntPtr hWnd = PopupViewModel.Instance.MainWindow.GetWindowHandle();
                if (hWnd != IntPtr.Zero)
                {
                    HwndSource source = HwndSource.FromHwnd(hWnd);
                    PresentationSource presentationSource = null;
                    if(source != null)
                        presentationSource = PresentationSource.FromVisual(source.RootVisual);

                    if (presentationSource != null && presentationSource.CompositionTarget != null)
                    {
                        Matrix m = presentationSource.CompositionTarget.TransformToDevice;
                        // TransformToDevice maps WPF units to pixels, so its inverse scales the
                        // pixel point back. Example: at 200% M11 = 2 and the factor is 0.5, so
                        // (1919, 1039) becomes (959, 519) after the int casts.
                        _scalingFactor = 1.0 / m.M11;
                        factor = _scalingFactor;
                    }
                }
            }
            else
            {
                factor = _scalingFactor;
            }

            // At 100% scaling the point keeps any fractional part; otherwise both coordinates are
            // truncated toward zero.
            if (Math.Abs(factor - 1) > 0.001)
            {
                // For floating points are sometimes problems expected
                point = new Point()
                        { X = (int)(point.X * factor), 
                          Y = (int)(point.Y * factor) };
            }

            return point;
        }

        /// <summary>
        /// Picks a corner of the AppBarInfo work area according to the reported taskbar edge. The
        /// top edge gives (left + 2, bottom); the right and left edges give (right, bottom); the
        /// bottom edge gives (right, top). Any other edge value yields (0, 0).
        /// </summary>
        public static Point GetTrayLocation()
        {
            AppBarInfo appBarInfo = new AppBarInfo();

            appBarInfo.GetSystemTaskBarPosition();

            Rectangle taskBarPos = appBarInfo.WorkArea;

            int x = 0;
            int y = 0;

            if (appBarInfo.Edge == AppBarInfo.ScreenEdge.Top)
            {
                x = taskBarPos.Left + 2;
                y = taskBarPos.Bottom;
            }
            else if (appBarInfo.Edge == AppBarInfo.ScreenEdge.Right)
            {
                x = taskBarPos.Right;
                y = taskBarPos.Bottom;
            }
            else if (appBarInfo.Edge == AppBarInfo.ScreenEdge.Bottom)
            {
                x = taskBarPos.Right;
                y = taskBarPos.Top;
            }
            else if (appBarInfo.Edge == AppBarInfo.ScreenEdge.Left)
            {
                x = taskBarPos.Right;
                y = taskBarPos.Bottom;
            }

            return new Point() { X = x, Y = y };
        }

        /// <summary>
        /// Initialized with the type, so Instance never returns null.
        /// </summary>
        private static PopupManager _instance = new PopupManager();
    }
}
