/*
 * Lets the user pick a symbol-sharing link format, either through manufacturer and equipment-kind
 * filters or from the full supported-format list, and then opens an embedded editor that creates a
 * subscriber link. The control holds one LinkFactory at a time. CreatesInstanceOfLinkfactory
 * builds it and hooks its events, and CancelInstanceOfLinkfactory unhooks and disposes it. When an
 * editor completes, the editor is disposed, the factory is discarded and a fresh one is built. The
 * factory's events update the list and combo boxes, and user changes on those controls write back
 * into the factory's filters, so selection flows both ways. OnLoad must run first to subscribe to
 * the manager's events and fill the catalogs, and _InInitialization stays true until it finishes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;
using TortaTor.Predefined;
using LinkCreationUI;
using System.Linq;
using JaldeMex.SymbolSharing.Utility;

namespace TortaTor
{
    /// <summary>
    /// Class Containing a LinkCreationTabContent UserControl.
    /// </summary>
    public class LinkCreationTabContent : UserControl
    {
        #region Private Fields

        /// <summary>
        /// LinkFactory Instance for link creation
        /// </summary>
        private LinkFactory TheLinkFactory;

        /// <summary>
        /// Flag to detect if a selection is available
        /// </summary>
        private bool _AFormatIsSelected;

        /// <summary>
        /// A flag indicating it's an initialization
        /// </summary>
        private bool _InInitialization = true;

        /// <summary>
        /// An instance to handle the link creation phase
        /// </summary>
        private FileBasedConnectionConfiguration TheFileBasedConnectionConfiguration;

        /// <summary>
        /// An instance to handle the link creation phase
        /// </summary>
        private DynamicConnectionConfiguration TheDynamicConnectionConfiguration;

        /// <summary>
        /// True while the first tab (manufacturer and equipment-kind filters) is active and false
        /// on the by-format tab. Handlers read the field directly, which avoids triggering the
        /// property setter's side effects.
        /// </summary>
        private bool _FormatSelectionByFilter = true;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkCreationTabContent"/> class.
        /// </summary>
        public LinkCreationTabContent()
        {
            // No factory exists yet because it is only created in OnLoad, which is why the tab
            // handler and the filter helpers test TheLinkFactory for null.
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Resets the creation process, by simulating creation process completion.
        /// Keeps the LinkFactory and UI available.
        /// </summary>
        public void ResetCreationProcess()
        {
            // Passing nulls is allowed because the handlers ignore sender and args; they tear down
            // any open editor, rebuild the factory and restore the selection UI.
            if (TheDynamicConnectionConfiguration != null)
            {
                // The dynamic handler dereferences its editor field without a null check, so it is
                // only invoked when a dynamic editor is open.
                DynamicConnectionConfiguration_ActionCompleted(null, null);
            }
            // Always runs because it tolerates a missing editor. It is also the call that discards
            // the current factory, shows the tabs again and builds a new factory.
            TheFileBasedConnectionConfiguration_ActionCompleted(null, null);
        }

        /// <summary>
        /// Discards the creation process by cancelling the link factory.
        /// </summary>
        public void DiscardCreationProcess()
        {
            // Leaves TheLinkFactory null and the controls as they are; unlike
            // ResetCreationProcess, nothing here builds a replacement factory.
            CancelInstanceOfLinkfactory();
        }

        #endregion Public Methods

        #region Internal Methods
        /// <summary>
        /// Switching into filter mode pushes the current combo and checkbox values into the
        /// factory, and switching out clears the manufacturer filter. Assigning the value it
        /// already holds does nothing.
        /// </summary>
        private bool FormatSelectionByFilter
        {
            get { return _FormatSelectionByFilter; }
            set
            {
                if (_FormatSelectionByFilter != value)
                {
                    _FormatSelectionByFilter = value;
                    if (_FormatSelectionByFilter)
                    {
                        SetFormatSelectionFilters();
                    }
                    else
                    {
                        ClearFormatSelectionFilters();
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether a format is selected; enables the open button accordingly.
        /// </summary>
        private bool AFormatIsSelected
        {
            get { return _AFormatIsSelected; }
            set
            {
                // There is no change check, so every assignment re-syncs UIOpen.Enabled.
                // LockCreationUI can disable the button on its own, and UnLockCreationUI restores
                // it from this same backing field.
                _AFormatIsSelected = value;
                UIOpen.Enabled = _AFormatIsSelected;
            }
        }

        /// <summary>
        /// Overrides OnLoad method to do initialization and memorize currently registered Format list.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                // At design time no manager events are subscribed and no factory is built.
                if (!DesignMode)
                {
                    // Errors are appended to the log list, and any addition or removal of an
                    // available format rebuilds the full format list.
                    SymbolsSharingManager.OnError += SymbolsSharingManager_OnError;
                    SymbolsSharingManager.OnAvailableFormatAdded += SymbolsSharingManager_OnAvailableFormatsModification;
                    SymbolsSharingManager.OnAvailableFormatRemoved += SymbolsSharingManager_OnAvailableFormatsModification;

                    // prepare NewLink
                    if (CreatesInstanceOfLinkfactory())
                    {
                        // fill UI
                        FillAvailableFormatList();
                        // Setting the saved default manufacturer selects it in the combo box
                        // whenever it is one of the catalog entries, which then writes it into the
                        // factory filter through the combo's change handler.
                        FillManufacturerCatalog();

                        // Cleared first; the selection handlers set it again if the factory ends
                        // up holding a format.
                        AFormatIsSelected = false;
                        if (!string.IsNullOrEmpty(ProjectManager.LastFormatID))
                        {
                            // CreatesInstanceOfLinkfactory already selected this format while the
                            // manufacturer combo was still empty. This repeat comes after the
                            // catalogs are filled.
                            TheLinkFactory.SelectLinkFormat(ProjectManager.LastFormatID);
                        }
                    }
                    else if (!SymbolsSharingManager.SecurityPassed)
                    {
                        // Reached only when no factory could be created. The message appears only
                        // if the manager's security check failed; otherwise LockNoformatUI has
                        // already disabled the UI without a message.
                        MessageBox.Show("Can't use the Application; issue with cyber security or Exe not signed");
                    }
                }
            }
            catch (Exception ex)
            {
                // The flag below is still cleared after a failure, so later equipment refreshes
                // behave as they would after a normal load.
                MessageBox.Show("Initialization Error: " + ex.Message);
            }
            // From here on, FillEquipmentCatalog resets the equipment kind to its first entry
            // instead of restoring the saved default.
            _InInitialization = false;
        }

        /// <summary>
        /// May be raised off the UI thread. In that case it re-invokes itself synchronously on the
        /// UI thread with the same arguments and returns, so the log list is only touched on the UI
        /// thread.
        /// </summary>
        private void SymbolsSharingManager_OnError(ErrorCodes TheError, string Info)
        {
            // make them all thread safe.
            if (InvokeRequired)
            {
                Invoke(new SymbolSharingManagerErrorHandler(SymbolsSharingManager_OnError), new object[] { TheError, Info });
                return;
            }

            // update information in the listbox.
            UIErrorLogInfo.Items.Add(TheError.ToString() + " : " + Info);
        }

        /// <summary>
        /// Ignores which format changed and rebuilds the whole list. The filtered list is refreshed
        /// separately through the factory's SupportedFormatsChanged event.
        /// </summary>
        private void SymbolsSharingManager_OnAvailableFormatsModification(object Obj, LinkFormat LinkFormat)
        {
            FillAvailableFormatList();
        }

        /// <summary>
        /// Creates an internal source link without a factory and fills in its descriptive fields.
        /// The link is not kept in any field of this control.
        /// </summary>
        private void UINewEmpty_Click(object sender, EventArgs e)
        {
            // create a secondary Link.
            ISymbolsLink TheLink = SymbolsSharingManager.CreatesInternalSourceLink(null);

            if (string.IsNullOrEmpty(TheLink.Name))
            {
                TheLink.Name = "Symbols " + TheLink.ID;
            }
            TheLink.Manufacturer = "JaldeMex";
            TheLink.EngineeringTool = "Sample Application TortaTor";

            TheLink.Name = "Unnamed Link";

            // A new GUID string on each click gives every created link its own applicative ID.
            TheLink.ApplicativeID = Guid.NewGuid().ToString();
            TheLink.ApplicativeVersion = "1.0";
            TheLink.Comment.AddString("Demo Version of a Publisher Link", "En");

            TheLink.SymbolsLinkSourceApplicativeStatus = SymbolsLinkSourceApplicativeStatus.Validated;
        }

        private void UINewPreDefined_Click(object sender, EventArgs e)
        {
            // Opened modally with this control as owner; the dialog result is not read.
            PredefinedLinks NewPre = new PredefinedLinks();
            NewPre.ShowDialog(this);
        }

        /// <summary>
        /// Hides the tabs and button panel, then places an editor in the same area. The editor kind
        /// is chosen by the selected format's SupportsDynamicConnection. The button is only enabled
        /// through AFormatIsSelected, so a format is expected to be selected when this runs.
        /// </summary>
        private void UIOpen_Click(object sender, EventArgs e)
        {
            UIFormatSelectionTabControl.Visible = false;

            LockCreationUI();

            if (TheLinkFactory.SelectedLinkFormat.SupportsDynamicConnection)
            {
                Open_LinkFromDynamicFormat();
            }
            else
            {
                Open_LinkFromFileBasedFormat();
            }
            // Stores the factory's current filters as the defaults that FillManufacturerCatalog
            // and FillEquipmentCatalog restore on the next load.
            ProjectManager.DefaultManufacturer = TheLinkFactory.ForManufacturer;
            ProjectManager.DefaultEquipmentKind = TheLinkFactory.ForEquipmentOnly;
        }

        private void LockCreationUI()
        {
            UIConfigurationManagement.Visible = false;

            UIOpen.Enabled = false;
        }

        private void UnLockCreationUI()
        {
            UIConfigurationManagement.Visible = true;
            // Restores from the backing field rather than from the factory, because the factory is
            // replaced right after this call.
            UIOpen.Enabled = _AFormatIsSelected;
        }

        /// <summary>
        /// The editor shares the current factory and sits at the tab control's location. Its width
        /// is the control width minus 20 pixels (for example, 798 gives 778), its height matches
        /// the tabs, and all four anchors make it resize with the control. Creation and
        /// cancellation both route to one completion handler.
        /// </summary>
        private void Open_LinkFromDynamicFormat()
        {
            TheDynamicConnectionConfiguration = new DynamicConnectionConfiguration();
            TheDynamicConnectionConfiguration.TheLinkFactory = TheLinkFactory;
            TheDynamicConnectionConfiguration.Location = UIFormatSelectionTabControl.Location;
            TheDynamicConnectionConfiguration.Size = new Size(this.Size.Width - 20, UIFormatSelectionTabControl.Size.Height);
            TheDynamicConnectionConfiguration.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            TheDynamicConnectionConfiguration.OnLinkCreationCancelled += DynamicConnectionConfiguration_ActionCompleted;
            TheDynamicConnectionConfiguration.OnLinkCreated += DynamicConnectionConfiguration_ActionCompleted;
            Controls.Add(TheDynamicConnectionConfiguration);
        }

        private void Open_LinkFromFileBasedFormat()
        {
            // Create a new FileBasedLink InstanceLetting the GUI do the Job.
            TheFileBasedConnectionConfiguration = new FileBasedConnectionConfiguration();
            TheFileBasedConnectionConfiguration.TheLinkFactory = TheLinkFactory;
            // Unlike the dynamic editor, the x position is fixed at 10 instead of using the tab
            // control's x.
            TheFileBasedConnectionConfiguration.Location = new Point(10, UIFormatSelectionTabControl.Location.Y);
            TheFileBasedConnectionConfiguration.Size = new Size(this.Size.Width - 20, UIFormatSelectionTabControl.Size.Height);
            TheFileBasedConnectionConfiguration.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            TheFileBasedConnectionConfiguration.OnLinkCreationCancelled += TheFileBasedConnectionConfiguration_ActionCompleted;
            TheFileBasedConnectionConfiguration.OnLinkCreated += TheFileBasedConnectionConfiguration_ActionCompleted;
            Controls.Add(TheFileBasedConnectionConfiguration);
        }

        /// <summary>
        /// Unhooks before disposing so the disposed editor cannot call back here. The null check
        /// lets ResetCreationProcess call this with no editor open. Because the factory is
        /// cancelled before being recreated, CreatesInstanceOfLinkfactory finds no old factory and
        /// reselects ProjectManager.LastFormatID, not the format chosen for this editor.
        /// </summary>
        private void TheFileBasedConnectionConfiguration_ActionCompleted(object sender, EventArgs e)
        {
            if (TheFileBasedConnectionConfiguration != null)
            {
                TheFileBasedConnectionConfiguration.OnLinkCreationCancelled -= TheFileBasedConnectionConfiguration_ActionCompleted;
                TheFileBasedConnectionConfiguration.OnLinkCreated -= TheFileBasedConnectionConfiguration_ActionCompleted;
                TheFileBasedConnectionConfiguration.Dispose();
                TheFileBasedConnectionConfiguration = null;
            }
            CancelInstanceOfLinkfactory();

            UIFormatSelectionTabControl.Visible = true;
            UnLockCreationUI();
            CreatesInstanceOfLinkfactory();
        }

        /// <summary>
        /// Same teardown as the file-based handler but without a null check, so callers must ensure
        /// a dynamic editor exists.
        /// </summary>
        private void DynamicConnectionConfiguration_ActionCompleted(object sender, EventArgs e)
        {
            TheDynamicConnectionConfiguration.OnLinkCreationCancelled -= DynamicConnectionConfiguration_ActionCompleted;
            TheDynamicConnectionConfiguration.OnLinkCreated -= DynamicConnectionConfiguration_ActionCompleted;
            TheDynamicConnectionConfiguration.Dispose();
            TheDynamicConnectionConfiguration = null;

            CancelInstanceOfLinkfactory();

            UIFormatSelectionTabControl.Visible = true;
            UnLockCreationUI();
            CreatesInstanceOfLinkfactory();
        }

        /// <summary>
        /// Ignored in filter mode. In by-format mode the chosen item's ID is passed to the factory,
        /// and any exception from that call is discarded.
        /// </summary>
        private void UIFormatList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_FormatSelectionByFilter) return;

            if (UIFormatList.SelectedIndex >= 0)
            {
                try
                {
                    TheLinkFactory.SelectLinkFormat((UIFormatList.SelectedItem as LinkFormat).ID);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Acts only in filter mode. It shows the factory's manufacturer if set, else the selected
        /// format's manufacturer, else index 0 ("None Selected"), then rebuilds the equipment list
        /// for that manufacturer.
        /// </summary>
        private void OnTheLinkFactoryManufacturerFilterChanged(object Obj, ISymbolsLink LinkInfo)
        {
            if (_FormatSelectionByFilter)
            {
                if (!string.IsNullOrEmpty(TheLinkFactory.ForManufacturer))
                {
                    UISelectManufacturer.SelectedItem = TheLinkFactory.ForManufacturer;
                }
                else if (TheLinkFactory.SelectedLinkFormat != null)
                {
                    UISelectManufacturer.SelectedItem = TheLinkFactory.SelectedLinkFormat.Manufacturer;
                }
                else
                {
                    UISelectManufacturer.SelectedIndex = 0;
                }
                FillEquipmentCatalog();
            }
        }

        private void OnTheLinkFactoryEquipmentFilterChanged(object Obj, ISymbolsLink LinkInfo)
        {
        }

        /// <summary>
        /// Check if an instance of link factory could be created. Create if required to refresh.
        /// </summary>
        private bool CreatesInstanceOfLinkfactory()
        {
            // Format to reselect: start from the saved LastFormatID, and if an old factory has a
            // selection, use that instead. For example, saved "A" with an old factory holding "B"
            // reselects "B".
            string format = ProjectManager.LastFormatID;
            if (TheLinkFactory != null)
            {
                if (TheLinkFactory.SelectedLinkFormat != null)
                {
                    format = TheLinkFactory.SelectedLinkFormat.ID;
                }

                // The old factory is disposed before a new one is requested, so only one factory's
                // events are ever hooked.
                CancelInstanceOfLinkfactory();
            }

            // Requests a factory for subscriber access with default visibility. A null result
            // means none is available and locks the format UI.
            TheLinkFactory = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.ToSubscriber, default(FormatVisibility));

            if (TheLinkFactory == null)
            {
                LockNoformatUI();
                return false;
            }
            // Non-file formats are allowed too, so the dynamic editor branch in UIOpen_Click can
            // be reached.
            TheLinkFactory.ForFileLinkOnly = false;
            TheLinkFactory.OnManufacturerFilterChanged += OnTheLinkFactoryManufacturerFilterChanged;
            TheLinkFactory.OnEquipmentFilterChanged += OnTheLinkFactoryEquipmentFilterChanged;
            TheLinkFactory.OnSelectedFormatChanged += OnTheLinkFactorySelectedFormatChanged;
            TheLinkFactory.OnSupportedFormatsChanged += OnTheLinkFactorySupportedFormatsChanged;

            // In filter mode the new factory immediately receives the current combo and checkbox
            // filters, so a rebuilt factory keeps the user's choices.
            if ((UISelectManufacturer != null) && _FormatSelectionByFilter)
            {
                SetFormatSelectionFilters();
            }
            // The checkbox mirrors the factory's value; a change here raises CheckedChanged, which
            // writes the same value back.
            UIAllowGenericFormats.Checked = TheLinkFactory.AllowGenericFormats;

            //select previously selected Format
            if (format != "")
            {
                // Reselects the format chosen above, so a rebuilt factory shows the same selection
                // as before.
                TheLinkFactory.SelectLinkFormat(format);
            }
            return true;
        }

        /// <summary>
        /// Only the predefined button and the format tabs are disabled. New Empty stays usable
        /// because it does not use a factory.
        /// </summary>
        private void LockNoformatUI()
        {
            UINewPreDefined.Enabled = false;
            UIFormatSelectionTabControl.Enabled = false;
        }

        /// <summary>
        /// Cancel the instance of the link factory by detaching from events and clearing references to reset everything.
        /// </summary>
        private void CancelInstanceOfLinkfactory()
        {
            // All four handlers are removed before Dispose so no event from the old factory
            // reaches this control. The null check makes repeated calls harmless.
            if (TheLinkFactory != null)
            {
                TheLinkFactory.OnManufacturerFilterChanged -= OnTheLinkFactoryManufacturerFilterChanged;
                TheLinkFactory.OnEquipmentFilterChanged -= OnTheLinkFactoryEquipmentFilterChanged;
                TheLinkFactory.OnSelectedFormatChanged -= OnTheLinkFactorySelectedFormatChanged;
                TheLinkFactory.OnSupportedFormatsChanged -= OnTheLinkFactorySupportedFormatsChanged;
                TheLinkFactory.Dispose();
                TheLinkFactory = null;
            }
        }

        /// <summary>
        /// Fills the UI to reflect the New available Format list
        /// </summary>
        private void FillAvailableFormatList()
        {
            // Filled from the manager's full list rather than the factory, so no filters or access
            // checks apply to this list.
            UIFormatList.Items.Clear();
            foreach (LinkFormat ALinkFormat in SymbolsSharingManager.ListOfSupportedFormat)
            {
                UIFormatList.Items.Add(ALinkFormat);
            }
        }

        /// <summary>
        /// Raised by the factory when its filters change the set of formats it offers.
        /// </summary>
        private void OnTheLinkFactorySupportedFormatsChanged(object Obj, ISymbolsLink LinkInfo)
        {
            FillFilteredFormatList();
        }

        /// <summary>
        /// Once symbols are accessible, the link is created, the format ID is saved for the next
        /// load, and the factory is discarded so it raises no further events here.
        /// </summary>
        private void OnTheLinkFactoryReadyToAccessSymbolsChanged(object Obj, ISymbolsLink LinkInfo)
        {
            if (TheLinkFactory.ReadyToAccessSymbols)
            {   // Launch the creation process
                TheLinkFactory.CreatesTheLink(null, null);

                // remember format for next time
                ProjectManager.LastFormatID = TheLinkFactory.SelectedLinkFormat.ID;

                // cancel instance of Linkfactory to remove any more event "release"
                CancelInstanceOfLinkfactory();
            }
        }

        /// <summary>
        /// Keeps both lists and the manufacturer combo on the factory's selection. With no
        /// selection, both lists are cleared while the manufacturer combo is left as is.
        /// </summary>
        private void OnTheLinkFactorySelectedFormatChanged(object Obj, ISymbolsLink LinkInfo)
        {
            if (TheLinkFactory.SelectedLinkFormat != null)
            {
                UIFormatList.SelectedItem = TheLinkFactory.SelectedLinkFormat;
                UIFilteredFormats.SelectedItem = TheLinkFactory.SelectedLinkFormat;
                UISelectManufacturer.SelectedItem = TheLinkFactory.SelectedLinkFormat.Manufacturer;
            }
            else
            {
                UIFormatList.SelectedIndex = -1;
                UIFilteredFormats.SelectedIndex = -1;
            }
        }

        private void UIFilteredFormats_SelectedIndexChanged(object sender, EventArgs e)
        {
            // AFormatIsSelected follows the factory's resulting selection rather than the list
            // item, so a selection the factory does not keep leaves Open disabled.
            Cursor = Cursors.WaitCursor;
            if (UIFilteredFormats.SelectedItem != null)
            {
                TheLinkFactory.SelectLinkFormat((UIFilteredFormats.SelectedItem as LinkFormat).ID);
            }
            AFormatIsSelected = TheLinkFactory.SelectedLinkFormat != null;
            Cursor = Cursors.Default;
        }

        private void UISelectManufacturer_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the "None Selected" placeholder and -1 means nothing is selected; both
            // clear the manufacturer filter.
            if (UISelectManufacturer.SelectedIndex <= 0)
                TheLinkFactory.ForManufacturer = "";
            else
                TheLinkFactory.ForManufacturer = UISelectManufacturer.SelectedItem.ToString();
        }

        private void UIAllowGenericFormats_CheckedChanged(object sender, EventArgs e)
        {
            TheLinkFactory.AllowGenericFormats = UIAllowGenericFormats.Checked;
        }

        private void UISelectEquipmentKind_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the "Any" entry and clears the equipment filter.
            if (UISelectEquipmentKind.SelectedIndex == 0)
            {
                TheLinkFactory.ForEquipmentOnly = "";
            }
            else
            {
                TheLinkFactory.ForEquipmentOnly = UISelectEquipmentKind.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// Tab 0 is filter mode and tab 1 is by-format mode. The by-format tab clears the
        /// manufacturer filter; the filter tab reapplies the combo's manufacturer, falling back to
        /// the first item when nothing is selected.
        /// </summary>
        private void UIFormatSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TheLinkFactory != null)
            {
                FormatSelectionByFilter = UIFormatSelectionTabControl.SelectedIndex == 0;
                if (UIFormatSelectionTabControl.SelectedIndex == 1)
                {
                    TheLinkFactory.ForManufacturer = "";
                }
                else
                {
                    if (UISelectManufacturer.SelectedItem != null)
                    {
                        TheLinkFactory.ForManufacturer = UISelectManufacturer.SelectedItem.ToString();
                    }
                    else
                    {
                        UISelectManufacturer.SelectedIndex = 0;
                        TheLinkFactory.ForManufacturer = UISelectManufacturer.Items[0].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Indexes above 0 skip the placeholder entries, which map to an empty filter. The closing
        /// call repeats the manufacturer assignment through the combo box's own handler.
        /// </summary>
        private void SetFormatSelectionFilters()
        {
            if (TheLinkFactory != null)
            {
                TheLinkFactory.AllowGenericFormats = UIAllowGenericFormats.Checked;
                if (UISelectManufacturer.SelectedIndex > 0)
                {
                    TheLinkFactory.ForManufacturer = UISelectManufacturer.SelectedItem.ToString();
                }
                else
                {
                    TheLinkFactory.ForManufacturer = "";
                }
                if (UISelectEquipmentKind.SelectedIndex > 0)
                {
                    TheLinkFactory.ForEquipmentOnly = UISelectEquipmentKind.SelectedItem.ToString();
                }
                else
                {
                    TheLinkFactory.ForEquipmentOnly = "";
                }
                UISelectManufacturer_SelectedIndexChanged(null, null);
            }
        }

        /// <summary>
        /// Runs after the setter has cleared _FormatSelectionByFilter, so the replayed list handler
        /// does not return early and reapplies the by-format list's selection.
        /// </summary>
        private void ClearFormatSelectionFilters()
        {
            if (TheLinkFactory != null)
            {
                TheLinkFactory.ForManufacturer = "";
                UIFormatList_SelectedIndexChanged(null, null);
            }
        }

        private void FillManufacturerCatalog()
        {
            // Fixed catalog; entry 0 is a placeholder that the handlers read as no manufacturer
            // filter.
            UISelectManufacturer.Items.Clear();
            UISelectManufacturer.Items.Add("None Selected");
            UISelectManufacturer.Items.Add("3S-Smart Software Solutions GmbH");
            UISelectManufacturer.Items.Add("Generic");
            UISelectManufacturer.Items.Add("Beckhoff Automation");
            UISelectManufacturer.Items.Add("Fuji");
            UISelectManufacturer.Items.Add("Omron");
            UISelectManufacturer.Items.Add("JaldeMex");
            UISelectManufacturer.Items.Add("Siemens");
            UISelectManufacturer.Items.Add("Rockwell");
            UISelectManufacturer.Items.Add("EVBEREN");
            // A saved default that is not in the list, or null, leaves the combo without a
            // selection.
            UISelectManufacturer.SelectedItem = ProjectManager.DefaultManufacturer;
        }

        private void FillEquipmentCatalog()
        {
            UISelectEquipmentKind.Items.Clear();

            // With no selected manufacturer, the "None Selected" entry is used.
            string SelectedManufacturer = UISelectManufacturer.SelectedItem != null ? UISelectManufacturer.SelectedItem.ToString() : "None Selected";

            UISelectEquipmentKind.Items.Add("Any");
            // Equipment kinds come from FormatUtility for the chosen manufacturer, following the
            // "Any" entry.
            UISelectEquipmentKind.Items.AddRange(FormatUtility.GetListOfEquipmentPerManufacturer(SelectedManufacturer));

            if (UISelectEquipmentKind.Items.Count > 0)
            {
                // During OnLoad the saved equipment kind is restored; after that, every
                // manufacturer change resets to "Any".
                if (_InInitialization)
                {
                    UISelectEquipmentKind.SelectedItem = ProjectManager.DefaultEquipmentKind;
                }
                else
                {
                    UISelectEquipmentKind.SelectedIndex = 0;
                }
            }

            AFormatIsSelected = TheLinkFactory.SelectedLinkFormat != null;
        }

        /// <summary>
        /// Fills the UI to reflect the New available Format list
        /// </summary>
        private void FillFilteredFormatList()
        {
            UIFilteredFormats.Items.Clear();
            // Keeps formats whose access is ToSubscriber or Any. For example, of three formats
            // marked ToSubscriber, Any and another access value, two are listed.
            foreach (LinkFormat ALinkFormat in TheLinkFactory.SupportedFormats)
            {
                if (ALinkFormat.FormatAccess == SymbolsFormatAccess.ToSubscriber || ALinkFormat.FormatAccess == SymbolsFormatAccess.Any)
                {
                    UIFilteredFormats.Items.Add(ALinkFormat);
                }
            }
            // If the factory's format was filtered out above, the list ends up with no selection.
            UIFilteredFormats.SelectedItem = TheLinkFactory.SelectedLinkFormat;
            AFormatIsSelected = TheLinkFactory.SelectedLinkFormat != null;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The factory is released for both disposing values, before the designer components.
            CancelInstanceOfLinkfactory();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private JaldeMex.SEButton UINewPreDefined;
        private JaldeMex.SEButton UIOpen;
        private JaldeMex.SEButton UINewEmpty;
        private JaldeMex.SELabel label1;
        /// <summary>
        /// Full format list shown on the by-format tab.
        /// </summary>
        private JaldeMex.SEListBox UIFormatList;
        private OpenFileDialog UIOpenSymbolFile;
        /// <summary>
        /// Error log filled by SymbolsSharingManager_OnError.
        /// </summary>
        private JaldeMex.SEListBox UIErrorLogInfo;
        /// <summary>
        /// Tab index 0 is filter mode and 1 is by-format mode; the control is hidden while an
        /// editor is open.
        /// </summary>
        private TabControl UIFormatSelectionTabControl;
        private TabPage UITabByEquipmentKing;
        /// <summary>
        /// Formats the factory offers under the current filters.
        /// </summary>
        private JaldeMex.SEListBox UIFilteredFormats;
        private JaldeMex.SEComboBox UISelectEquipmentKind;
        private JaldeMex.SECheckBox UIAllowGenericFormats;
        private JaldeMex.SEComboBox UISelectManufacturer;
        private TabPage UITabByFormat;
        /// <summary>
        /// Holds the three action buttons; hidden while an editor is open.
        /// </summary>
        private System.Windows.Forms.Panel UIConfigurationManagement;
        private Label label3;
        private Label label2;

        /// <summary>
        /// Required method for Designer support.
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.UIOpenSymbolFile = new System.Windows.Forms.OpenFileDialog();
            this.UIErrorLogInfo = new JaldeMex.SEListBox();
            this.UIFormatList = new JaldeMex.SEListBox();
            this.label1 = new JaldeMex.SELabel();
            this.UINewPreDefined = new JaldeMex.SEButton();
            this.UIOpen = new JaldeMex.SEButton();
            this.UINewEmpty = new JaldeMex.SEButton();
            this.UIFormatSelectionTabControl = new System.Windows.Forms.TabControl();
            this.UITabByEquipmentKing = new System.Windows.Forms.TabPage();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.UIFilteredFormats = new JaldeMex.SEListBox();
            this.UISelectEquipmentKind = new JaldeMex.SEComboBox();
            this.UIAllowGenericFormats = new JaldeMex.SECheckBox();
            this.UISelectManufacturer = new JaldeMex.SEComboBox();
            this.UITabByFormat = new System.Windows.Forms.TabPage();
            this.UIConfigurationManagement = new System.Windows.Forms.Panel();
            this.UIFormatSelectionTabControl.SuspendLayout();
            this.UITabByEquipmentKing.SuspendLayout();
            this.UITabByFormat.SuspendLayout();
            this.UIConfigurationManagement.SuspendLayout();
            this.SuspendLayout();
            // 
            // UIErrorLogInfo
            // 
            this.UIErrorLogInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIErrorLogInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.UIErrorLogInfo.FormattingEnabled = true;
            this.UIErrorLogInfo.Location = new System.Drawing.Point(0, 377);
            this.UIErrorLogInfo.Name = "UIErrorLogInfo";
            this.UIErrorLogInfo.ReadOnly = false;
            this.UIErrorLogInfo.Size = new System.Drawing.Size(798, 106);
            this.UIErrorLogInfo.TabIndex = 27;
            // 
            // UIFormatList
            // 
            this.UIFormatList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIFormatList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIFormatList.FormattingEnabled = true;
            this.UIFormatList.Location = new System.Drawing.Point(10, 26);
            this.UIFormatList.Name = "UIFormatList";
            this.UIFormatList.ReadOnly = false;
            this.UIFormatList.ScrollAlwaysVisible = true;
            this.UIFormatList.Size = new System.Drawing.Size(576, 314);
            this.UIFormatList.TabIndex = 10;
            this.UIFormatList.SelectedIndexChanged += new System.EventHandler(this.UIFormatList_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))); 
            this.label1.Location = new System.Drawing.Point(6, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(151, 20);
            this.label1.TabIndex = 9;
            this.label1.Text = "Supported Formats:";
            // 
            // UINewPreDefined
            // 
            this.UINewPreDefined.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
            this.UINewPreDefined.ButtonMeaning = default(JaldeMex.SEMeans);
            this.UINewPreDefined.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UINewPreDefined.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UINewPreDefined.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.UINewPreDefined.Location = new System.Drawing.Point(3, 48);
            this.UINewPreDefined.Name = "UINewPreDefined";
            this.UINewPreDefined.Size = new System.Drawing.Size(178, 39);
            this.UINewPreDefined.TabIndex = 8;
            this.UINewPreDefined.Text = "New Pre defined";
            this.UINewPreDefined.UseVisualStyleBackColor = true;
            this.UINewPreDefined.Click += new System.EventHandler(this.UINewPreDefined_Click);
            // 
            // UIOpen
            // 
            this.UIOpen.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
            this.UIOpen.ButtonMeaning = default(JaldeMex.SEMeans);
            this.UIOpen.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UIOpen.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UIOpen.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.UIOpen.Location = new System.Drawing.Point(3, 93);
            this.UIOpen.Name = "UIOpen";
            this.UIOpen.Size = new System.Drawing.Size(178, 39);
            this.UIOpen.TabIndex = 7;
            this.UIOpen.Text = "Create Subscriber";
            this.UIOpen.UseVisualStyleBackColor = true;
            this.UIOpen.Click += new System.EventHandler(this.UIOpen_Click);
            // 
            // UINewEmpty
            // 
            this.UINewEmpty.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(166)))), ((int)(((byte)(0)))));
            this.UINewEmpty.ButtonMeaning = default(JaldeMex.SEMeans);
            this.UINewEmpty.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UINewEmpty.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UINewEmpty.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.UINewEmpty.Location = new System.Drawing.Point(3, 3);
            this.UINewEmpty.Name = "UINewEmpty";
            this.UINewEmpty.Size = new System.Drawing.Size(178, 39);
            this.UINewEmpty.TabIndex = 6;
            this.UINewEmpty.Text = "New Empty";
            this.UINewEmpty.UseVisualStyleBackColor = true;
            this.UINewEmpty.Click += new System.EventHandler(this.UINewEmpty_Click);
            // 
            // UIFormatSelectionTabControl
            // 
            this.UIFormatSelectionTabControl.Controls.Add(this.UITabByEquipmentKing);
            this.UIFormatSelectionTabControl.Controls.Add(this.UITabByFormat);
            this.UIFormatSelectionTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UIFormatSelectionTabControl.Location = new System.Drawing.Point(0, 0);
            this.UIFormatSelectionTabControl.Name = "UIFormatSelectionTabControl";
            this.UIFormatSelectionTabControl.SelectedIndex = 0;
            this.UIFormatSelectionTabControl.Size = new System.Drawing.Size(606, 377);
            this.UIFormatSelectionTabControl.TabIndex = 30;
            this.UIFormatSelectionTabControl.SelectedIndexChanged += new System.EventHandler(this.UIFormatSelection_SelectedIndexChanged);
            // 
            // UITabByEquipmentKing
            // 
            this.UITabByEquipmentKing.Controls.Add(this.label3);
            this.UITabByEquipmentKing.Controls.Add(this.label2);
            this.UITabByEquipmentKing.Controls.Add(this.UIFilteredFormats);
            this.UITabByEquipmentKing.Controls.Add(this.UISelectEquipmentKind);
            this.UITabByEquipmentKing.Controls.Add(this.UIAllowGenericFormats);
            this.UITabByEquipmentKing.Controls.Add(this.UISelectManufacturer);
            this.UITabByEquipmentKing.Location = new System.Drawing.Point(4, 22);
            this.UITabByEquipmentKing.Name = "UITabByEquipmentKing";
            this.UITabByEquipmentKing.Padding = new System.Windows.Forms.Padding(3);
            this.UITabByEquipmentKing.Size = new System.Drawing.Size(598, 351);
            this.UITabByEquipmentKing.TabIndex = 0;
            this.UITabByEquipmentKing.Text = "By Equipment Kind";
            this.UITabByEquipmentKing.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 82);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(86, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Equipment kind :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Manufacturer :";
            // 
            // UIFilteredFormats
            // 
            this.UIFilteredFormats.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UIFilteredFormats.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UIFilteredFormats.FormattingEnabled = true;
            this.UIFilteredFormats.Location = new System.Drawing.Point(7, 127);
            this.UIFilteredFormats.Name = "UIFilteredFormats";
            this.UIFilteredFormats.ReadOnly = false;
            this.UIFilteredFormats.Size = new System.Drawing.Size(584, 223);
            this.UIFilteredFormats.TabIndex = 3;
            this.UIFilteredFormats.SelectedIndexChanged += new System.EventHandler(this.UIFilteredFormats_SelectedIndexChanged);
            // 
            // UISelectEquipmentKind
            // 
            this.UISelectEquipmentKind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UISelectEquipmentKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UISelectEquipmentKind.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UISelectEquipmentKind.FormattingEnabled = true;
            this.UISelectEquipmentKind.Location = new System.Drawing.Point(7, 98);
            this.UISelectEquipmentKind.Name = "UISelectEquipmentKind";
            this.UISelectEquipmentKind.ReadOnly = false;
            this.UISelectEquipmentKind.Size = new System.Drawing.Size(585, 21);
            this.UISelectEquipmentKind.TabIndex = 2;
            this.UISelectEquipmentKind.SelectedIndexChanged += new System.EventHandler(this.UISelectEquipmentKind_SelectedIndexChanged);
            // 
            // UIAllowGenericFormats
            // 
            this.UIAllowGenericFormats.AutoSize = true;
            this.UIAllowGenericFormats.Location = new System.Drawing.Point(9, 54);
            this.UIAllowGenericFormats.Name = "UIAllowGenericFormats";
            this.UIAllowGenericFormats.ReadOnly = false;
            this.UIAllowGenericFormats.Size = new System.Drawing.Size(125, 17);
            this.UIAllowGenericFormats.TabIndex = 1;
            this.UIAllowGenericFormats.Text = "Add Generic Formats";
            this.UIAllowGenericFormats.UseVisualStyleBackColor = true;
            this.UIAllowGenericFormats.CheckedChanged += new System.EventHandler(this.UIAllowGenericFormats_CheckedChanged);
            // 
            // UISelectManufacturer
            // 
            this.UISelectManufacturer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.UISelectManufacturer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UISelectManufacturer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.UISelectManufacturer.FormattingEnabled = true;
            this.UISelectManufacturer.Location = new System.Drawing.Point(7, 27);
            this.UISelectManufacturer.Name = "UISelectManufacturer";
            this.UISelectManufacturer.ReadOnly = false;
            this.UISelectManufacturer.Size = new System.Drawing.Size(585, 21);
            this.UISelectManufacturer.TabIndex = 0;
            this.UISelectManufacturer.SelectedIndexChanged += new System.EventHandler(this.UISelectManufacturer_SelectedIndexChanged);
            // 
            // UITabByFormat
            // 
            this.UITabByFormat.Controls.Add(this.label1);
            this.UITabByFormat.Controls.Add(this.UIFormatList);
            this.UITabByFormat.Location = new System.Drawing.Point(4, 22);
            this.UITabByFormat.Name = "UITabByFormat";
            this.UITabByFormat.Padding = new System.Windows.Forms.Padding(3);
            this.UITabByFormat.Size = new System.Drawing.Size(598, 351);
            this.UITabByFormat.TabIndex = 1;
            this.UITabByFormat.Text = "By Format";
            this.UITabByFormat.UseVisualStyleBackColor = true;
            // 
            // UIConfigurationManagement
            // 
            this.UIConfigurationManagement.Controls.Add(this.UINewPreDefined);
            this.UIConfigurationManagement.Controls.Add(this.UIOpen);
            this.UIConfigurationManagement.Controls.Add(this.UINewEmpty);
            this.UIConfigurationManagement.Dock = System.Windows.Forms.DockStyle.Right;
            this.UIConfigurationManagement.Location = new System.Drawing.Point(606, 0);
            this.UIConfigurationManagement.Name = "UIConfigurationManagement";
            this.UIConfigurationManagement.Padding = new System.Windows.Forms.Padding(5);
            this.UIConfigurationManagement.Size = new System.Drawing.Size(192, 377);
            this.UIConfigurationManagement.TabIndex = 31;
            // 
            // LinkCreationTabContent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.UIFormatSelectionTabControl);
            this.Controls.Add(this.UIConfigurationManagement);
            this.Controls.Add(this.UIErrorLogInfo);
            this.Name = "LinkCreationTabContent";
            this.Size = new System.Drawing.Size(798, 483);
            this.UIFormatSelectionTabControl.ResumeLayout(false);
            this.UITabByEquipmentKing.ResumeLayout(false);
            this.UITabByEquipmentKing.PerformLayout();
            this.UITabByFormat.ResumeLayout(false);
            this.UITabByFormat.PerformLayout();
            this.UIConfigurationManagement.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
