/*
 * Fills the multi-update notification from the three lists PopupManager built beforehand, so
 * PopupManager.FillUpdatesToBeShownInPopup must run before UpdateContent. For each requested kind
 * flag with updates, UpdateContent picks a singular or plural header, or a ready-to-install header
 * when every update in that list is fully downloaded. It writes a one-line product summary into
 * the text block and a line-per-product string into its Tag. Unused sections collapse to zero
 * height, and the download button is collapsed unless some shown section has a non-virtual update
 * that still needs downloading.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using JaldeMex.SesuBrick;
using JaldeMex.SoftwareUpdate.Properties;

namespace JaldeMex.SoftwareUpdate.Popups
{
    public partial class PopupUpdatesAvailable : UserControl
    {
        public PopupUpdatesAvailable()
        {
            // Assigned before InitializeComponent, so the shared theme dictionary is already in
            // place when the XAML markup loads.
            Resources = Application.LoadComponent(new Uri("/BrandIdentity;component/Themes/Resources.xaml", UriKind.Relative)) as ResourceDictionary;

            InitializeComponent();
        }

        /// <summary>
        /// These report the section heights, which UpdateContent sets to 0 for hidden sections.
        /// </summary>
        public double HeightNewCritical { get { return tblContentNewCritical.Height; } }
        public double HeightAvailableCritical { get { return tblContentAvailableCritical.Height; } }
        public double HeightNewNormal { get { return tblContentNewNormal.Height; } }

        public string TextNewCritical { get { return tblContentNewCritical.Text; } }
        public string TextAvailableCritical { get { return tblContentAvailableCritical.Text; } }
        public string TextNewNormal { get { return tblContentNewNormal.Text; } }

        /// <summary>
        /// Reflects UpdateContent's decision: the button is Collapsed when no shown section had a
        /// downloadable update.
        /// </summary>
        public bool IsDownloadButtonVisible()
        {
            return btnStartDownload.Visibility == Visibility.Visible;
        }

        /// <returns>true ... Content was filled</returns>
        public bool UpdateContent(InformOnUpdateKind kind)
        {
            string headerText;
            // Shared by all three sections: one downloadable update in any of them keeps the
            // download button visible.
            bool hasDownload = false;
            ReadOnlyCollection<ISesuUpdate> newCriticalUpdates = PopupManager.Instance.NewCriticalUpdates;
            ReadOnlyCollection<ISesuUpdate> availableCriticalUpdates = PopupManager.Instance.AvailableCriticalUpdates;
            ReadOnlyCollection<ISesuUpdate> newNormalUpdates = PopupManager.Instance.NewNormalUpdates;

            // A section becomes visible only when its flag is requested and its list is non-empty.
            bool isNewCriticalHidden = true;
            bool isAvailableCriticalHidden = true;
            bool isNewNormalHidden = true;

            if ((kind & InformOnUpdateKind.InformOnNewCritical) == InformOnUpdateKind.InformOnNewCritical)
            {
                if (newCriticalUpdates.Count > 0)
                {
                    headerText = newCriticalUpdates.Count == 1 ? Properties.Resources.PopupManager_NewCriticalUpdateAvailable : Properties.Resources.PopupManager_NewCriticalUpdatesAvailable;
                    // A ready-to-install list leaves hasDownload untouched. A list made only of
                    // Virtual updates that are not fully downloaded keeps the "available" header,
                    // yet it does not count as downloadable.
                    if (AreAllUpdatesDownloaded(newCriticalUpdates))
                    {
                        headerText = newCriticalUpdates.Count == 1 ? Properties.Resources.PopupManager_NewCriticalUpdateReadyToBeInstalled : Properties.Resources.PopupManager_NewCriticalUpdatesReadyToBeInstalled;
                    }
                    else if (IsOneUpdateDownloadable(newCriticalUpdates))
                    {
                        hasDownload = true;
                    }
                    
                    tblContentNewCritical.Text = GetText(headerText, newCriticalUpdates);
                    tblContentNewCritical.Tag = GetTagForToolTip(headerText, newCriticalUpdates);

                    isNewCriticalHidden = false;
                }
                else
                {
                    // A requested flag with an empty list is only logged, and the section stays
                    // hidden.
                    Global.Log.Info("FillPopupContent: kind included InformOnNewCritical, but no new critical Updates exist");
                }
            }

            if ((kind & InformOnUpdateKind.InformOnAvailableCritical) == InformOnUpdateKind.InformOnAvailableCritical)
            {
                if (availableCriticalUpdates.Count > 0)
                {
                    headerText = availableCriticalUpdates.Count == 1 ? Properties.Resources.PopupManager_CriticalUpdateAvailable : Properties.Resources.PopupManager_CriticalUpdatesAvailable;
                    if (AreAllUpdatesDownloaded(availableCriticalUpdates))
                    {
                        headerText = availableCriticalUpdates.Count == 1 ? Properties.Resources.PopupManager_CriticalUpdateReadyToBeInstalled : Properties.Resources.PopupManager_CriticalUpdatesReadyToBeInstalled;
                    }
                    else if (IsOneUpdateDownloadable(availableCriticalUpdates))
                    {
                        hasDownload = true;
                    }
                    tblContentAvailableCritical.Text = GetText(headerText, availableCriticalUpdates);
                    tblContentAvailableCritical.Tag = GetTagForToolTip(headerText, availableCriticalUpdates);

                    isAvailableCriticalHidden = false;
                }
                else
                {
                    Global.Log.Info("FillPopupContent: kind included InformOnAvailableCritical, but no available critical Updates exist");
                }
            }

            if ((kind & InformOnUpdateKind.InformOnNewNormal) == InformOnUpdateKind.InformOnNewNormal)
            {
                if (newNormalUpdates.Count > 0)
                {
                    headerText = newNormalUpdates.Count == 1 ? Properties.Resources.PopupManager_NewNormalUpdateAvailable : Properties.Resources.PopupManager_NewNormalUpdatesAvailable;
                    if (AreAllUpdatesDownloaded(newNormalUpdates))
                    {
                        headerText = newNormalUpdates.Count == 1 ? Properties.Resources.PopupManager_NewNormalUpdateReadyToBeInstalled : Properties.Resources.PopupManager_NewNormalUpdatesReadyToBeInstalled;
                    }
                    else if (IsOneUpdateDownloadable(newNormalUpdates))
                    {
                        hasDownload = true;
                    }

                    tblContentNewNormal.Text = GetText(headerText, newNormalUpdates);
                    tblContentNewNormal.Tag = GetTagForToolTip(headerText, newNormalUpdates);

                    isNewNormalHidden = false;
                }
                else
                {
                    Global.Log.Info("FillPopupContent: kind included InformOnNewNormal, but no new normal Updates exist");
                }
            }

            if (isNewCriticalHidden)
            {
                // Both text blocks of a hidden section get zero height, so the section takes no
                // space.
                tblMinusNewCritical.Height = 0;
                tblContentNewCritical.Height = 0;
            }
            if (isAvailableCriticalHidden)
            {
                tblMinusAvailableCritical.Height = 0;
                tblContentAvailableCritical.Height = 0;
            }
            if (isNewNormalHidden)
            {
                tblMinusNewNormal.Height = 0;
                tblContentNewNormal.Height = 0;
            }

            // If there is nothing to download hide the download button
            if (hasDownload == false)
            {
                btnStartDownload.Visibility = Visibility.Collapsed;
                // With the download button gone, the details button is centred on its own.
                btnShowDetails.HorizontalAlignment = HorizontalAlignment.Center;
            }

            // False when no requested section had updates; InformOnUpdates then shows no popup.
            return !isNewCriticalHidden || !isAvailableCriticalHidden || !isNewNormalHidden;
        }

        private bool AreAllUpdatesDownloaded(ReadOnlyCollection<ISesuUpdate> updates)
        {
            // True for an empty list. The loop stops at the first update that is not fully
            // downloaded, and Virtual updates are checked like any other.
            bool allDownloaded = true;
            foreach (ISesuUpdate update in updates)
            {
                if (!UpdateManagerPersistent.IsFullyDownloaded(update))
                {
                    allDownloaded = false;
                    break;
                }
            }
            return allDownloaded;
        }

        private bool IsOneUpdateDownloadable(ReadOnlyCollection<ISesuUpdate> updates)
        {
            // Virtual updates never count as downloadable, even when not fully downloaded. An
            // empty list gives false.
            bool oneDownloadable = false;
            foreach (ISesuUpdate update in updates)
            {
                if (!UpdateManagerPersistent.IsFullyDownloaded(update) && (update.UpdateType != UpdateType.Virtual))
                {
                    oneDownloadable = true;
                    break;
                }
            }
            return oneDownloadable;
        }

        /// <summary>
        /// builds string for the first 2 lines of popup
        /// </summary>
        internal static string GetText(string header, ReadOnlyCollection<ISesuUpdate> updates)
        {
            // Builds the header, a space, then distinct product names joined by ", " in first-seen
            // order. Names are matched by exact, case-sensitive string equality. Example: header H
            // with products A, B, A gives "H A, B"; an empty list gives the header followed by one
            // space.
            StringBuilder sb = new StringBuilder(header + " ");
            bool first = true;
            List<string> alreadyAdded = new List<string>();
            foreach (ISesuUpdate update in updates)
            {
                if (!alreadyAdded.Contains(update.ProductName))
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        sb.Append(", ");
                    }
                    
                    sb.Append(update.ProductName);
                    alreadyAdded.Add(update.ProductName);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// builds string for the tool tip with all updates in separate lines
        /// </summary>
        internal static string GetTagForToolTip(string header, ReadOnlyCollection<ISesuUpdate> updates)
        {
            // Uses the same de-duplication as GetText, but each product goes on its own line
            // prefixed with "- ". Example: header H with A, B, A gives H, then "- A" and "- B" on
            // separate lines.
            StringBuilder sb = new StringBuilder(header);
            List<string> alreadyAdded = new List<string>();
            foreach (ISesuUpdate update in updates)
            {
                if (!alreadyAdded.Contains(update.ProductName))
                {
                    sb.Append("\n- " + update.ProductName);
                    alreadyAdded.Add(update.ProductName);
                }
            }
            return sb.ToString();
        }
    }
}
