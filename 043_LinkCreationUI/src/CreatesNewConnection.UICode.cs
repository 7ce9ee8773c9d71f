/*
 * Lets a user pick a file for a link factory's connection, choose an update mode and, when the
 * file offers several, a symbols container, then either creates the link itself or hands creation
 * to its host through events. Assigning TheLinkFactory runs Configure, which fills the controls
 * from the factory's connection and subscribes to factory and connection events; Cancel, a
 * supported-formats change, and Open when it proceeds, unsubscribe again. Choosing a file selects
 * the link format, sets the connection's identifier and refills the container list. The Open
 * button follows the factory's ReadyToAccessSymbols flag.
 */
using System;
using System.IO;
using JaldeMex;
using SymbolSharing = JaldeMex.SymbolSharing;


namespace LinkCreationUI
{
    public partial class FileBasedConnectionConfiguration : System.Windows.Forms.UserControl, ICreationProcess
    {
        /// <summary>
        /// Factory whose connection this control edits; the event handlers dereference it without
        /// null checks.
        /// </summary>
        SymbolSharing.LinkFactory _LinkFactory;

        /// <summary>
        /// Update mode given to the created link; reset to the manager default by Configure and
        /// changed by the update-mode combo.
        /// </summary>
        SymbolSharing.SymbolsLinkUpdateMode _RequestedUpdateMode;

        /// <summary>
        /// When true, Open creates the link here and raises OnLinkCreated; when false it only
        /// raises OnLinkCreationRequest so the host creates it.
        /// </summary>
        bool _AutoCreateTheLink = true;
        /// <summary>
        /// True while FillLinkContainers rewrites the container combo, so
        /// UIContainers_SelectedIndexChanged does not push that programmatic selection back to the
        /// factory.
        /// </summary>
        bool _SymbolsContainerModification = false;

        public FileBasedConnectionConfiguration()
        {
            InitializeComponent();
            // Stays hidden until FillLinkContainers finds at least one container.
            ContainerPanel.Visible = false;
        }

        public SymbolSharing.LinkFactory TheLinkFactory
        {
            get { return this._LinkFactory; }
            set
            {
                // The setter runs Configure, which returns at once for null, leaving the controls
                // as they are.
                _LinkFactory = value;
                this.Configure();
            }
        }

        public bool AutoCreateTheLink
        {
            get { return _AutoCreateTheLink; }
            set { _AutoCreateTheLink = value; }
        }

        public event NotifyMessageEventHandler NotifyMessage;

        public event EventHandler OnLinkCreated;
        public event EventHandler OnLinkCreationRequest;
        public event EventHandler OnLinkCreationCancelled;

        void Configure()
        {
            if (_LinkFactory == null)
                return;

            // Reset on every configuration, so a mode picked for an earlier factory is not carried
            // over.
            _RequestedUpdateMode = SymbolSharing.SymbolsSharingManager.DefaultLinkUpdateMode;

            if (_LinkFactory.Connection != null)
            {
                this.UIIsRelative.Checked = _LinkFactory.Connection.IsRelativeConnection;
                this.UIFileName.Text = _LinkFactory.Connection.IdentifierName;
                // The parameter inspector is shown only when the connection has parameters.
                if (_LinkFactory.Connection.Parameters.Count > 0)
                {
                    this.UIConnectionParameterInspector.Visible = true;
                    this.UIConnectionParameterInspector.ParameterList = _LinkFactory.Connection.Parameters;
                }

                FillLinkContainers();
            }
            else
                this.UIFileName.Text = "No Connection";

            // Subscribing includes Connection.OnStatusChange when there is a connection.
            AttachToLinkFactory();
            SelectIdentifierTextInstruction();

            // Maps the mode to the combo's item order None, OnDemand, Dynamic; setting
            // SelectedIndex raises the combo handler, which writes the same mode back.
            switch (_RequestedUpdateMode)
            {
                case SymbolSharing.SymbolsLinkUpdateMode.Dynamic:
                    this.UIRequestedUpdateMode.SelectedIndex = 2; break;

                case SymbolSharing.SymbolsLinkUpdateMode.None:
                    this.UIRequestedUpdateMode.SelectedIndex = 0; break;

                case SymbolSharing.SymbolsLinkUpdateMode.OnDemand:
                    this.UIRequestedUpdateMode.SelectedIndex = 1; break;

            }
        }

        /// <summary>
        /// Mirrored by DetachFromLinkFactory; the status handler is attached only if a connection
        /// exists at this moment.
        /// </summary>
        void AttachToLinkFactory()
        {
            TheLinkFactory.OnReadyToAccessSymbolsChanged += this.OnTheLinkFactoryReadyToAccessSymbolsChanged;
            TheLinkFactory.OnNeedToSelectLinkContainerChanged += this.TheLinkFactory_OnNeedToSelectLinkContainerChanged;
            TheLinkFactory.OnSupportedFormatsChanged += this.TheLinkFactory_OnSupportedFormatsChanged;
            TheLinkFactory.OnSelectedFormatChanged += this.TheLinkFactory_OnSelectedFormatChanged;
            if (TheLinkFactory.Connection != null)
                TheLinkFactory.Connection.OnStatusChange += this.Connection_OnStatusChange;
        }

        /// <summary>
        /// Must remove exactly what AttachToLinkFactory added so this hidden control no longer
        /// reacts to the factory.
        /// </summary>
        void DetachFromLinkFactory()
        {
            TheLinkFactory.OnReadyToAccessSymbolsChanged -= this.OnTheLinkFactoryReadyToAccessSymbolsChanged;
            TheLinkFactory.OnNeedToSelectLinkContainerChanged -= this.TheLinkFactory_OnNeedToSelectLinkContainerChanged;
            TheLinkFactory.OnSupportedFormatsChanged -= this.TheLinkFactory_OnSupportedFormatsChanged;
            TheLinkFactory.OnSelectedFormatChanged -= this.TheLinkFactory_OnSelectedFormatChanged;
            if (TheLinkFactory.Connection != null)
                TheLinkFactory.Connection.OnStatusChange -= this.Connection_OnStatusChange;
        }

        /// <summary>
        /// Rebuilds the combo from container labels; the factory's selection is matched by label
        /// text, so with two containers labelled alike the first item is selected.
        /// </summary>
        void FillLinkContainers()
        {
            _SymbolsContainerModification = true;

            // With no containers the list is emptied and the panel hidden.
            if (TheLinkFactory.AvailableSymbolContainer.Count > 0)
            {
                this.UIContainers.Items.Clear();
                foreach (SymbolSharing.SymbolsContainerIdentifier l in TheLinkFactory.AvailableSymbolContainer)
                {
                    this.UIContainers.Items.Add(l.Label);
                }
                if (TheLinkFactory.SelectedSymbolsContainer != null)
                    UIContainers.SelectedItem = TheLinkFactory.SelectedSymbolsContainer.Label;

                ContainerPanel.Visible = true;
            }
            else
            {
                this.UIContainers.Items.Clear();
                ContainerPanel.Visible = false;
            }

            // Invalidate(true) repaints the panel and its child controls after the visibility and
            // item changes.
            ContainerPanel.Invalidate(true);
            _SymbolsContainerModification = false;
        }


        private void UICreates_Click(object sender, EventArgs e)
        {

            // Detaching and hiding come before CreatesTheLink, so factory events raised during
            // creation no longer reach this control.
            if (_AutoCreateTheLink)
            {
                DetachFromLinkFactory();
                Hide();

                var Link = TheLinkFactory.CreatesTheLink(null, null);
                // The mode chosen in the combo is applied to the link after it is created.
                Link.UpdateMode = this._RequestedUpdateMode;

                if (OnLinkCreated != null)
                    OnLinkCreated(this, null);
            }
            else
            {
                // If the host has not subscribed, nothing happens and the control stays attached
                // to the factory.
                if (OnLinkCreationRequest != null)
                {
                    DetachFromLinkFactory();
                    OnLinkCreationRequest(this, null);
                }
            }
        }

        /// <summary>
        /// Also called by TheLinkFactory_OnSupportedFormatsChanged with null arguments.
        /// </summary>
        private void UICancel_Click(object sender, EventArgs e)
        {
            DetachFromLinkFactory();
            this.Hide();

            if (OnLinkCreationCancelled != null)
                OnLinkCreationCancelled(this, null);
        }

        /// <summary>
        /// Holds the factory's default filter index, passed to the dialog as its FilterIndex.
        /// </summary>
        int SelectedFilterIndex = -1;
        private void UISelectFile_Click(object sender, EventArgs e)
        {

            // Filter entries are text|pattern pairs joined by |; two formats give for example
            // "A|*.a|B|*.b".
            string NewFilter = "";
            UIOpenFileDialog = new System.Windows.Forms.OpenFileDialog();

            foreach (SymbolSharing.FileSupportInformation fs in TheLinkFactory.FormatSelectionOpenFilters)
            {
                if (NewFilter.Length > 0)
                    NewFilter = NewFilter + "|";
                NewFilter = NewFilter + fs.FileOpenFilterText + "|" + fs.FileExtension;
            }

            SelectedFilterIndex = TheLinkFactory.FormatSelectionOpenFilterDefaultIndex;

            UIOpenFileDialog.Filter = NewFilter;
            UIOpenFileDialog.FilterIndex = SelectedFilterIndex;

            // Prefills the dialog from the current text; if Path throws on an invalid path the
            // file name is cleared instead.
            if (!String.IsNullOrEmpty(UIFileName.Text))
                try
                {
                    var Dt = Path.GetDirectoryName(UIFileName.Text);
                    UIOpenFileDialog.InitialDirectory = Dt;
                    UIOpenFileDialog.FileName = Path.GetFileName(UIFileName.Text);
                }
                catch {
                    UIOpenFileDialog.FileName = "";
                }
            else
                UIOpenFileDialog.FileName = "";


            if (UIOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // FileDialog.FilterIndex is 1-based while SelectLinkFormat receives it minus one:
                // picking the second filter passes 1. The connection name is set only when the
                // factory accepts the format.
                if (TheLinkFactory.SelectLinkFormat(UIOpenFileDialog.FilterIndex - 1)) {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                    TheLinkFactory.Connection.IdentifierName = UIOpenFileDialog.FileName;
                    UIFileName.Text = UIOpenFileDialog.FileName;

                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    // The chosen file may expose several containers, so the list is rebuilt.
                    FillLinkContainers(); // In case of MultiLink
                }
                else
                    System.Windows.Forms.MessageBox.Show("The File can't be selected due to Solftware Installation issue.");
            }
        }

        private void UIContainers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores changes made by FillLinkContainers and the null selection after the list is
            // cleared; the first container whose label matches is selected.
            if (!_SymbolsContainerModification && this.UIContainers.SelectedItem != null)
            {
                string CName = this.UIContainers.SelectedItem.ToString();
                foreach (SymbolSharing.SymbolsContainerIdentifier l in TheLinkFactory.AvailableSymbolContainer)
                {
                    if (l.Label == CName)
                    {
                        TheLinkFactory.SelectSymbolsContainer(l);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the checkbox straight to the connection; Configure sets the checkbox from the
        /// same property, which raises this handler with the value already held.
        /// </summary>
        private void UIIsRelative_CheckedChanged(object sender, EventArgs e)
        {
            if (_LinkFactory.Connection != null)
                _LinkFactory.Connection.IsRelativeConnection = UIIsRelative.Checked;
        }

        /// <summary>
        /// Indices follow the combo's item order; any other index, such as -1 with nothing
        /// selected, leaves the mode unchanged.
        /// </summary>
        private void UIRequestedUpdateMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (UIRequestedUpdateMode.SelectedIndex)
            {
                case 0: _RequestedUpdateMode = SymbolSharing.SymbolsLinkUpdateMode.None; break;
                case 1: _RequestedUpdateMode = SymbolSharing.SymbolsLinkUpdateMode.OnDemand; break;
                case 2: _RequestedUpdateMode = SymbolSharing.SymbolsLinkUpdateMode.Dynamic; break;
            }
        }

        #region Management of Link Factory Events

        /// <summary>
        /// Ready and any status not listed keep the current instruction text.
        /// </summary>
        void SelectIdentifierTextInstruction()
        {
            if (TheLinkFactory != null && TheLinkFactory.Connection != null)
            {
                switch (TheLinkFactory.Connection.Status)
                {
                    case SymbolSharing.ConnectionStatus.ConnectionIdentified:
                        UIIdentifierInstruction.Text = "Selects a File :"; break;
                    case SymbolSharing.ConnectionStatus.Ready:
                        break;
                    case SymbolSharing.ConnectionStatus.Failure:
                        UIIdentifierInstruction.Text = "Can't use the File"; break;
                    case SymbolSharing.ConnectionStatus.InvalidString:
                        UIIdentifierInstruction.Text = "Selected File Name is not valid"; break;
                    case SymbolSharing.ConnectionStatus.InvalidLink:
                        UIIdentifierInstruction.Text = "Selected File is not valid; select another one"; break;
                    case SymbolSharing.ConnectionStatus.NeedCredentials:
                        UIIdentifierInstruction.Text = "Selected File Name - Authentication required"; break;
                    case SymbolSharing.ConnectionStatus.EmptyString:
                    case SymbolSharing.ConnectionStatus.NoConnection:
                        UIIdentifierInstruction.Text = "Selected File Name :"; break;

                }
            }
        }
        /// <summary>
        /// Raised by the connection, subscribed only when it existed at attach time.
        /// </summary>
        void Connection_OnStatusChange(SymbolSharing.IConnectionTo TheConnection)
        {
            SelectIdentifierTextInstruction();
        }

        /// <summary>
        /// Shows the inspector when the selected format brings parameters; it is not hidden when
        /// there are none.
        /// </summary>
        void TheLinkFactory_OnSelectedFormatChanged(object Obj, SymbolSharing.ISymbolsLink LinkInfo)
        {
            if (_LinkFactory.Connection.Parameters.Count > 0)
                this.UIConnectionParameterInspector.Visible = true;
        }

        /// <summary>
        /// A change in supported formats ends the session as a cancel: detach, hide and raise
        /// OnLinkCreationCancelled.
        /// </summary>
        void TheLinkFactory_OnSupportedFormatsChanged(object Obj, SymbolSharing.ISymbolsLink LinkInfo)
        {
            // We do not proceed to a new connection definition
            UICancel_Click(null, null);
        }

        /// <summary>
        /// Colours the container combo to flag that a container must be chosen, and restores the
        /// normal colour once none is needed.
        /// </summary>
        void TheLinkFactory_OnNeedToSelectLinkContainerChanged(object Obj, SymbolSharing.ISymbolsLink LinkInfo)
        {
            if (TheLinkFactory.NeedToSelectLinkContainer) {
                UIContainers.Focus();
                UIContainers.BackColor = ZallanexColors.SEFushiaRed;
            }
            else
                UIContainers.BackColor = ZallanexColors.SEControlBackColor;
        }

        /// <summary>
        /// Open is usable only while the factory reports it can access symbols; the designer starts
        /// it disabled.
        /// </summary>
        private void OnTheLinkFactoryReadyToAccessSymbolsChanged(object Obj, SymbolSharing.ISymbolsLink LinkInfo)
        {
            UIOpen.Enabled = TheLinkFactory.ReadyToAccessSymbols;
        }
        private void OnTheLinkFactoryNeedToDefineConnectionChanged(object Obj, SymbolSharing.ISymbolsLink LinkInfo)
        {
        }

        #endregion
    }
}
