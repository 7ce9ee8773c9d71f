/*
 * A WinForms user control that edits one symbols link. It shows the link's content in a
 * LinkContentViewerCtrl and offers menus to update, change source, create data types and symbols,
 * publish, copy, export, import, show properties and close. Assigning Link moves the event
 * subscriptions from the old link to the new one, passes the link to the viewer and shapes the
 * menus around the link's ReadOnly flag. Link events then toggle the page's Enabled state and the
 * update-mode check marks, while _SourceChangeOperation mutes state handling during a source
 * change. Dispose unhooks the link before dropping it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using JaldeMex.SymbolSharing;
using JaldeMex.SymbolSharing.Utility;

namespace TortaTor
{
	public class EditorPage : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel Editor;

		/// <summary>
		/// The link being edited. It is null until the Link property is assigned, and handlers are
		/// attached only while it is non-null.
		/// </summary>
		private ISymbolsLink			_Link = null;
		/// <summary>
		/// Raised only for the duration of ChangeConnection in the Change Source handler, so
		/// Link_OnStateChanged ignores state events fired during that call.
		/// </summary>
		private bool					_SourceChangeOperation = false;
		private LinkEditorControler 	_LinkEditorControler = null;
		private MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem MenuDataType;
		private System.Windows.Forms.ToolStripMenuItem MenuSymbol;
		private System.Windows.Forms.ToolStripMenuItem MenuPublish;
		private System.Windows.Forms.ToolStripMenuItem MenuClose;
        private SymbolsDisplay.LinkContentViewerCtrl LinkContent;
        /// <summary>
        /// The single open properties window for this page. It stays non-null while shown and is
        /// reset to null by _PropertyForm_FormClosed, so the Info menu never opens a second copy.
        /// </summary>
        private SymbolsDisplay.LinkProperties _PropertyForm = null;
        private ToolStripMenuItem MenuGroupDataTypeGroup;
        private ToolStripMenuItem MenuNewArray;
        private ToolStripMenuItem MenuNewStructure;
        private ToolStripMenuItem MenuNewFunctionBlock;
        private ToolStripMenuItem MenuNewEnumeration;
        private ToolStripMenuItem MenuNewNamedType;
        private ToolStripMenuItem MenuNewSymbolGroup;
        private ToolStripMenuItem MenuNewSymbol;
        private ToolStripMenuItem MenuNewSymbolFrom;
        private ToolStripMenuItem updateToolStripMenuItem;
        private ToolStripMenuItem MenuUpdateNow;
        private ToolStripMenuItem updateModeToolStripMenuItem;
        private ToolStripMenuItem MenuUpdate_UpdateMode_None;
        private ToolStripMenuItem MenuUpdate_UpdateMode_OnDemand;
        private ToolStripMenuItem MenuUpdate_UpdateMode_Automatic;
        private ToolStripMenuItem MenuUpdateInfo;
        private ToolStripMenuItem UIChangeSource;
        private OpenFileDialog UIOpenFileDialog;
        private ToolStripMenuItem UIPublish;
        private ToolStripMenuItem UIPublishAs;
        private ToolStripMenuItem UIMenuInfo;
        private SaveFileDialog UIPublishAsFileDialog;
        private ToolStripMenuItem MenuCopy;
        private ToolStripMenuItem MenuCopyToNewInternal;
        private ToolStripMenuItem UIConnectionParameters;
        private ToolStripMenuItem MenuCopyExport;
        private ToolStripMenuItem MenuImportContent;

        /// <summary>
        /// The controller is stored before InitializeComponent runs. Link stays null until the
        /// caller assigns it, so no handler that reads _Link should fire before that.
        /// </summary>
        public EditorPage(LinkEditorControler TheLinkEditorControler)
        {
			_LinkEditorControler = TheLinkEditorControler;
			InitializeComponent();
		}
		
		public ISymbolsLink Link
		{
			get { return _Link; }
			// The order matters here. Handlers come off the previous link before _Link is
			// replaced, because DetachEventsFromLink reads _Link. Assigning null clears the viewer
			// but leaves the menus as they were. Assigning the same link again detaches and then
			// reattaches its handlers.
			set 
            {
                if (_Link != null)
                {
                    //Detach Event Transmission
                    DetachEventsFromLink();
                }
                _Link = value;
                LinkContent.Link = value;
				if (_Link != null)
				{
                    //Attach Event Transmission
                    AttachEventsToLink();

                    ContextuateMenu();
				}
			}
		}

        public string TargetInfoDisplayLanguage
        {
            // Passed straight through to the content viewer; this page keeps no copy of the
            // language.
            get { return LinkContent.TargetInfoDisplayLanguage; }
            set { LinkContent.TargetInfoDisplayLanguage = value; }
        }

        /// <summary>
        /// Only the state and update-mode events are hooked here. The connection's OnStatusChange
        /// is hooked later in ContextuateMenu, but DetachEventsFromLink removes all three together.
        /// </summary>
        private void AttachEventsToLink()
        {
            _Link.OnStateChanged += new LinkEventHandler(Link_OnStateChanged);
            _Link.OnUpdateModeChanged += new LinkEventHandler(Link_OnUpdateModeChanged);
        }

        /// <summary>
        /// Works on the current _Link and its current Connection. If the connection was replaced
        /// after ContextuateMenu ran, the status handler is removed from the new connection object,
        /// not from the old one.
        /// </summary>
        private void DetachEventsFromLink()
        {
            _Link.OnStateChanged -= Link_OnStateChanged;
            _Link.OnUpdateModeChanged -= Link_OnUpdateModeChanged;
            if (_Link.Connection != null)
            {
                _Link.Connection.OnStatusChange -= WhenLinkConnectionStatusChanged;
            }
        }

        /// <summary>
        /// Maps the link state onto the whole control. DISCONNECTED disables the page, including
        /// its menus, while CONNECTED and any other state enable it. A CONNECTED link whose
        /// connection reports ERROR or FATAL_ERROR still enables the page, but first warns the
        /// user.
        /// </summary>
        void Link_OnStateChanged(object Obj, ISymbolsLink LinkInfo)
        {
            //If the link is in process of change source do not changes the tree because the update can be running
            if (_SourceChangeOperation)
            {
                return;
            }

            switch (_Link.State)
            {
                case SymbolsLinkState.CONNECTED:
                    //Display Error Message on the components
                    if (_Link.Connection != null && (_Link.Connection.Status == ConnectionStatus.FATAL_ERROR || _Link.Connection.Status == ConnectionStatus.ERROR))
                    {
                        MessageBox.Show("The link parameters should be checked in order to restore connection to the link");
                    }
                    this.Enabled = true;
                    break;
                case SymbolsLinkState.DISCONNECTED:
                    this.Enabled = false;
                    break;
                default:    //'ERROR 
                    this.Enabled = true;
                    break;
            }
            // Update Info is enabled only when the link holds at least one data error. This check
            // is skipped along with everything else while a source change is running.
            MenuUpdateInfo.Enabled = _Link.DataErrors.Count > 0;
        }

        private void WhenLinkConnectionStatusChanged(IConnectionTo TheConnection)
        {
            ConnectionStatus S = _Link.Connection.Status;
        }

        /// <summary>
        /// All three check marks are cleared first, so exactly one ends up checked for the three
        /// known modes and none for any other value. Both parameters are ignored and _Link is read
        /// instead, which is why ContextuateMenu can call this with nulls.
        /// </summary>
        void Link_OnUpdateModeChanged(object Obj, ISymbolsLink LinkInfo)
        {
            MenuUpdate_UpdateMode_None.Checked = false;
            MenuUpdate_UpdateMode_OnDemand.Checked = false;
            MenuUpdate_UpdateMode_Automatic.Checked = false;
            switch (_Link.UpdateMode)
            {
                case SymbolsLinkUpdateMode.DISABLE:
                    MenuUpdate_UpdateMode_None.Checked = true;
                    break;
                case SymbolsLinkUpdateMode.ON_DEMAND:
                    MenuUpdate_UpdateMode_OnDemand.Checked = true;
                    break;
                case SymbolsLinkUpdateMode.AUTOMATIC:
                    MenuUpdate_UpdateMode_Automatic.Checked = true;
                    break;
            }
        }

		private void btFind_Click(object sender, System.EventArgs e)
		{
		}

        /// <summary>
        /// Adapts the menus to the link. A read-only link hides the data type, symbol and publish
        /// menus, and shows Update Now and Change Source instead. Change Source is enabled only
        /// when the connection is file-only.
        /// </summary>
        private void ContextuateMenu()
        {
            MenuUpdateNow.Enabled = _Link.ReadOnly;
            MenuUpdateInfo.Enabled = _Link.DataErrors.Count > 0;
            Link_OnUpdateModeChanged(null, null);
            MenuDataType.Visible = !_Link.ReadOnly;
            MenuSymbol.Visible = !_Link.ReadOnly;
            MenuPublish.Visible = !_Link.ReadOnly;
            MenuDataType.Visible = !_Link.ReadOnly;
            MenuSymbol.Visible = !_Link.ReadOnly;
            UIChangeSource.Visible = _Link.ReadOnly;
            UIChangeSource.Enabled = (_Link.Connection != null) && _Link.Connection.IsOnlyFile; 
            //Attach the watch of the connection status
            if (_Link.Connection != null)
            {
                // Attached again on each assignment of a non-null Link. DetachEventsFromLink
                // removes it on the next assignment or on Dispose.
                _Link.Connection.OnStatusChange += WhenLinkConnectionStatusChanged;
            }
            MenuUpdateInfo.Enabled = _Link.DataErrors.Count > 0;
        }

        /// <summary>
        /// The check marks are not set here. They follow when the link raises OnUpdateModeChanged
        /// and Link_OnUpdateModeChanged runs.
        /// </summary>
        private void MenuUpdate_UpdateMode_OnDemand_Click(object sender, System.EventArgs e)
        {
            _Link.UpdateMode = SymbolsLinkUpdateMode.ON_DEMAND;
        }

        private void MenuUpdate_UpdateMode_Automatic_Click(object sender, System.EventArgs e)
        {
            _Link.UpdateMode = SymbolsLinkUpdateMode.AUTOMATIC;
        }

        private void MenuUpdate_UpdateMode_None_Click(object sender, System.EventArgs e)
        {
            _Link.UpdateMode = SymbolsLinkUpdateMode.DISABLE;
        }

        /// <summary>
        /// Only reachable while the item is enabled, which ContextuateMenu allows for read-only
        /// links.
        /// </summary>
        private void MenuUpdateNow_Click(object sender, System.EventArgs e)
        {
            _Link.UpdateNow();
        }

        /// <summary>
        /// Re-points a file-only connection to another file of the same format. The dialog opens on
        /// the current file, and its filter is built from the format's file support entry that
        /// matches the current extension.
        /// </summary>
        private void UIChangeSourceToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (_Link.Connection != null)
            {
                if (_Link.Connection.IsOnlyFile)
                {
                    UIOpenFileDialog.FileName = _Link.Connection.IdentifierName;
                    UIOpenFileDialog.InitialDirectory = Path.GetDirectoryName(_Link.Connection.IdentifierName);
                    string FilterStr = "";
                    // The extension is lowercased and prefixed with "*" before the comparison. For
                    // example, "Plant.XML" gives ".xml", then "*.xml", which must equal an entry's
                    // FileExtension exactly.
                    string AllowedExtension = Path.GetExtension(_Link.Connection.IdentifierName).ToLower();
                    UIOpenFileDialog.DefaultExt = AllowedExtension;
                    AllowedExtension = "*" + AllowedExtension;
                    int SelectedFilter = -1;

                    // The loop stops at the first match. When nothing matches, the filter stays
                    // empty and SelectedFilter stays at -1.
                    foreach (FileSupportInformation F in _Link.Format.ListOfFileSupportInformation)
                    {
                        if ((AllowedExtension == F.FileExtension))
                        {
                            FilterStr += F.FileOpenFilterText + "|" + F.FileExtension;
                            SelectedFilter = 0;
                            break;
                        }
                    }

                    UIOpenFileDialog.Filter = FilterStr;
                    UIOpenFileDialog.FilterIndex = SelectedFilter;
                    if (UIOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // A fresh connection of the same kind as the current one gets the chosen
                        // file name. The live connection object is not edited in place.
                        IConnectionTo NewConnection = _Link.GetVirginConnection(_Link.Connection);
                        NewConnection.IdentifierName = UIOpenFileDialog.FileName;
                        try
                        {
                            _SourceChangeOperation = true; //To stop automatsim of the treeview
                            _Link.ChangeConnection(NewConnection);
                        }
                        catch (Exception ex)
                        {
                            if (Debugger.IsAttached) Debugger.Break();
                            MessageBox.Show("Internal exception in Sample Application :" + ex.Message);
                        }
                        // Cleared after the try/catch, so state events are handled again whether
                        // ChangeConnection succeeded or threw.
                        _SourceChangeOperation = false;//To renable automatism of the treeview
                    }
                }
            }
        }

        /// <summary>
        /// The error report is modal and is disposed once the user closes it.
        /// </summary>
        private void MenuUpdateInfo_Click(object sender, System.EventArgs e)
        {
            LinkErrorReport Lrp = new LinkErrorReport(_Link);
            Lrp.ShowDialog();
            Lrp.Dispose();
        }

        private void UIConnectionParameters_Click(object sender, EventArgs e)
        {
            ConnectionParametersEditor F = new ConnectionParametersEditor();
            F.Connection = _Link.Connection;
            F.ShowDialog(this);
        }

        /// <summary>
        /// Each "New ..." handler follows the same pattern: create the item under the group
        /// selected in the viewer, then name it from the ID the constructor assigned. For example,
        /// ID 5 gives "Symbol 5", which is passed through MakeItemNameIECCompatibleName. Any
        /// exception, including one from a missing selection, is shown in a message box.
        /// </summary>
        private void MenuNewSymbol_Click(object sender, System.EventArgs e)
        {
            try
            {
                SymbolsGroup ParentDB = LinkContent.SelectedSymbolsGroup;
                Symbol NewDB = new Symbol(_Link, ParentDB);
                NewDB.Name =  Utilities.MakeItemNameIECCompatibleName("Symbol " + NewDB.ID);
            }
            catch (Exception E)
            {   
                MessageBox.Show(this,"Error: " + E.Message, "Operation Error");
            }
        }

        private void MenuGroupDataTypeGroup_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataTypesGroup ParentDB = LinkContent.SelectedDataTypesGroup;
                DataTypesGroup NewDB = new DataTypesGroup(_Link, ParentDB);
                NewDB.Name = Utilities.MakeItemNameIECCompatibleName("Group " + NewDB.ID);
            }
            catch (Exception E)
            {
                MessageBox.Show(this, "Error: " + E.Message, "Operation Error");
            }
        }

        private void MenuNewSymbolGroup_Click(object sender, System.EventArgs e)
        {
            try
            {
                SymbolsGroup ParentDB = LinkContent.SelectedSymbolsGroup;
                SymbolsGroup NewDB = new SymbolsGroup(_Link, ParentDB);
                NewDB.Name = Utilities.MakeItemNameIECCompatibleName("Group " + NewDB.ID);
            }
            catch (Exception E)
            {
                MessageBox.Show(this, "Error: " + E.Message, "Operation Error");
            }
        }

        private void MenuNewArray_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataTypesGroup ParentDB = LinkContent.SelectedDataTypesGroup;
                // A new array starts with BOOL as its element kind.
                ArrayDataType NewDB = new ArrayDataType(_Link, ParentDB,DataTypeKind.BOOL);
                NewDB.Name = Utilities.MakeItemNameIECCompatibleName("Array " + NewDB.ID);
            }
            catch (Exception E)
            {
                MessageBox.Show(this, "Error: " + E.Message, "Operation Error");
            }
        }

        private void MenuNewStructure_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataTypesGroup ParentDB = LinkContent.SelectedDataTypesGroup;
                // Structures and function blocks are built through the DataTypeBase.Creates
                // factory with a ComplexDataTypeKind, not through a constructor.
                StructureDataType NewDB = DataTypeBase.Creates(ComplexDataTypeKind.STRUCTURE, _Link, ParentDB);
                NewDB.Name = Utilities.MakeItemNameIECCompatibleName("Structure " + NewDB.ID);
            }
            catch (Exception E)
            {
                MessageBox.Show(this, "Error: " + E.Message, "Operation Error");
            }
        }

        private void MenuNewFunctionBlock_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataTypesGroup ParentDB = LinkContent.SelectedDataTypesGroup;
                FunctionBlockDataType NewDB = DataTypeBase.Creates(ComplexDataTypeKind.FUNCTION_BLOCK, _Link,ParentDB);
                NewDB.Name = Utilities.MakeItemNameIECCompatibleName("Function Block " + NewDB.ID);
            }
            catch (Exception E)
            {
                MessageBox.Show(this, "Error: " + E.Message, "Operation Error");
            }
        }

        private void MenuNewEnumeration_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataTypesGroup ParentDB = LinkContent.SelectedDataTypesGroup;
                // A new enumeration starts as BOOL and is given one value, "Val1" = 0, right after
                // it is named.
                EnumerationDataType NewDB = new EnumerationDataType(_Link, ParentDB, DataTypeKind.BOOL);
                NewDB.Name = Utilities.MakeItemNameIECCompatibleName("Enumeration " + NewDB.ID);
                ValueOfEnumerationDataType V = new ValueOfEnumerationDataType("Val1", 0);
                NewDB.Values.Add(V);
                
            }
            catch (Exception E)
            {
                MessageBox.Show(this, "Error: " + E.Message, "Operation Error");
            }
        }

        private void MenuNewNamedType_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataTypesGroup ParentDB = LinkContent.SelectedDataTypesGroup;
                NamedBasicDataType NewDB = new NamedBasicDataType(_Link, ParentDB, DataTypeKind.BOOL);
                // The prefix has no space before the ID, so ID 7 gives "Named Basic Type7" before
                // the name conversion.
                NewDB.Name = Utilities.MakeItemNameIECCompatibleName("Named Basic Type" + NewDB.ID);
            }
            catch (Exception E)
            {
                MessageBox.Show(this, "Error: " + E.Message, "Operation Error");
            }
        }

        /// <summary>
        /// Click handler for the leaf items built by BUildDataTypeSubMenuEntries. The item's Tag
        /// carries the DataTypeBase the new symbol is based on, and the symbol goes into the
        /// symbols group selected in the viewer.
        /// </summary>
        void OnDataTypeMenuNewSymbolFromClick(object sender, EventArgs e)
        {
            ToolStripMenuItem M =  (sender as ToolStripMenuItem);
            SymbolsGroup ParentDB = LinkContent.SelectedSymbolsGroup;
            Symbol NewDB = new Symbol(_Link, ParentDB, M.Tag as DataTypeBase);
            NewDB.Name = Utilities.MakeItemNameIECCompatibleName("Symbol_" + NewDB.ID);
        }

        /// <summary>
        /// With no connection, or one whose status is UNKNOWN, there is no known target to publish
        /// to, so the user is sent through Publish As instead.
        /// </summary>
        private void UIPublish_Click(object sender, EventArgs e)
        {
            if (_Link.Connection == null || _Link.Connection.Status == ConnectionStatus.UNKNOWN)
            {
                UIPublishAs_Click(sender, e);
            }
            else
            {
                _Link.Publish();
            }
        }

        /// <summary>
        /// Only formats that support a file connection go on to the file dialog; choosing any other
        /// format does nothing. A file-only, read-and-write factory for the chosen format supplies
        /// both the dialog filters and the target connection.
        /// </summary>
        private void UIPublishAs_Click(object sender, EventArgs e)
        {
            PublishFormatSelector Fr = new PublishFormatSelector();
            if (Fr.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (Fr.SelectedFormat.SupportsFileConnection)
                {
                    LinkFactory F = SymbolsSharingManager.GetNewLinkFactory(SymbolsFormatAccess.READ_AND_WRITE, FormatVisibility.HOST_APPLICATION);
                    F.ForFileLinkOnly = true;
                    string FilterStr = "";
                    F.SelectLinkFormat(Fr.SelectedFormat.ID);
                    foreach (JaldeMex.SymbolSharing.FileSupportInformation FF in F.FormatSelectionOpenFilters)
                    {
                        // Entries are joined with "|". For example, two entries give "Text
                        // A|*.a|Text B|*.b", the pair layout that FileDialog.Filter expects.
                        if (FilterStr.Length > 0) FilterStr += "|";
                        FilterStr += FF.FileOpenFilterText + "|" + FF.FileExtension;
                    }

                    UIPublishAsFileDialog.Filter = FilterStr;
                    UIPublishAsFileDialog.FilterIndex = F.FormatSelectionOpenFilterDefaultIndex;
                    if (_Link.Connection != null)
                    {
                        UIPublishAsFileDialog.FileName = this._Link.Connection.IdentifierName;
                    }
                    else
                    {
                        UIPublishAsFileDialog.FileName = "";
                    }
                    if (UIPublishAsFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The chosen path goes into the factory's connection. Publishing proceeds
                        // only if the factory then reports it is ready to access symbols.
                        F.Connection.IdentifierName = UIPublishAsFileDialog.FileName;
                        if (F.ReadyToAccessSymbols)
                        {
                            _Link.PublishAs(F.SelectedLinkFormat, F.Connection, true); //True to allow silent Overwritting.
                        }
                        else
                        {
                            MessageBox.Show(this, "Missing configuration for Publishing, this format require more code to publish");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clones this link into a new internal link named after it with "-Copy" appended. A
        /// SymbolsSharingException shows only its message, while any other exception is
        /// concatenated whole, so its full ToString text appears.
        /// </summary>
        private void MenuCopyToNewInternal_Click(object sender, EventArgs e)
        {
            try
            {
                ISymbolsLink DestLink = SymbolsSharingManager.CreatesInternalSourceLink(null);
                DestLink.Name = _Link.Name + "-Copy";
                LinkCloner.Clone(_Link, DestLink);
            }
            catch (SymbolsSharingException SEx)
            {
                MessageBox.Show(this, "Error While Copying the link :" + SEx.Message, "Error", MessageBoxButtons.OK);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error While Copying the link :" + ex, "Error", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Any dialog result other than OK is treated as a failed import, and the warning is shown
        /// before the dialog is disposed.
        /// </summary>
        private void MenuImportContent_Click(object sender, EventArgs e)
        {
            ImportContentDialog F = new ImportContentDialog();
            F.TargetLink = _Link;
            if (F.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
            {
                MessageBox.Show("Some Erros Occured during import. Link Content may not be accurate.");
            }
            F.Dispose();
        }

        /// <summary>
        /// Exports the link as CSV through a temporary internal link that uses the "EM040" format,
        /// which must be registered with the manager. The default target sits in the temp folder
        /// and is named after the connection file, or the link name when there is no connection.
        /// For example, "plant.xml" becomes "&lt;temp&gt;\plant.csv".
        /// </summary>
        private void MenuCoppyExport_Click(object sender, EventArgs e)
        {
            if (SymbolsSharingManager.ListOfSupportedFormat.GetByID("EM040") != null)
            {
                UIPublishAsFileDialog.Filter = "csv|.csv";  //LINK CONTENT AS TABLE FORMAT.
                UIPublishAsFileDialog.FilterIndex = 0;
                string DefaultFolder = Path.GetTempPath();
                string DefaultFileName = Path.Combine(DefaultFolder, Path.GetFileNameWithoutExtension(_Link.Connection != null ? _Link.Connection.IdentifierName : _Link.Name) + ".csv");
                UIPublishAsFileDialog.FileName = DefaultFileName;
                UIPublishAsFileDialog.InitialDirectory = DefaultFolder;
                if (UIPublishAsFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    //Create Modified copy of this link but with its format configured to be used as a EM040" format.

                    ProjectManager.DoNotAddEditorForAddedLinks = true;
                    // The ProjectManager flag is raised from before this link is created until
                    // after it is removed from LinkList, so the temporary link exists only while
                    // the flag is set.
                    ISymbolsLink ExportLink = SymbolsSharingManager.CreatesInternalSourceLink(null, "EM040", UIPublishAsFileDialog.FileName, new ConnectionParameterSettingList());
                    ExportLink.Name = _Link.Name + "-Export";
                    LinkCloner.Clone(_Link, ExportLink);
                    //Pre Publish Operations
                    ExportLink.EngineeringTool = "TortaTor";
                    ExportLink.Manufacturer = "Zallanex Electric";
                    ExportLink.Comment.AddString("Export file by TortaTor, from source file :" + (_Link.Connection != null ? _Link.Connection.IdentifierName : _Link.Name), "En-en");
                    // The result is kept so that the temporary link is removed from LinkList
                    // whether publishing succeeded or not, and the failure is reported only
                    // afterwards.
                    bool result = ExportLink.Publish();
                    //Disappear the link
                    SymbolsSharingManager.LinkList.Remove(ExportLink);
                    ProjectManager.DoNotAddEditorForAddedLinks = false;
                    if (result == false)
                    {
                        MessageBox.Show("Export was not created");
                    }
                }
            }
            else
            {
                MessageBox.Show(this, "In order to export as CSV, the format EM040 must be installed", "Installation Error");
            }
        }

        /// <summary>
        /// Brings back the existing properties window if there is one. Otherwise it creates one
        /// bound to the current link and hooks FormClosed, so that closing the window frees the
        /// slot.
        /// </summary>
        private void UIMenuInfoClick(object sender, EventArgs e)
        {
            if (_PropertyForm != null)
            {
                _PropertyForm.Show();
            }
            else
            {
                _PropertyForm = new SymbolsDisplay.LinkProperties();
                _PropertyForm.TheLink = _Link;
                _PropertyForm.FormClosed += _PropertyForm_FormClosed;
                _PropertyForm.Show();
            }
        }

		///<summary>
		/// Close link from the sharing manager and removed it from tree
		///</summary>
		private void MenuClose_Click(object sender, System.EventArgs e)
		{
            this.Cursor = Cursors.WaitCursor;
            // This method only takes the link out of the manager's list; it does not dispose the
            // page or detach its handlers itself.
            SymbolsSharingManager.LinkList.Remove(_Link);
            this.Cursor = Cursors.Default;
		}

        /// <summary>
        /// "New Symbol From" is enabled only when the link has at least one top-level data type
        /// entry, counting groups.
        /// </summary>
        private void MenuSymbol_DropDownOpening(object sender, EventArgs e)
        {
            MenuNewSymbolFrom.Enabled = (_Link.DataTypes.Count > 0);
        }

        /// <summary>
        /// The submenu is rebuilt from the link's data types on every opening, with manager events
        /// suspended and a wait cursor shown while it is built.
        /// </summary>
        private void MenuNewSymbolFrom_DropDownOpening(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            SymbolsSharingManager.SuspendEvents();
            BUildDataTypeSubMenuEntries(_Link.DataTypes, MenuNewSymbolFrom);
            SymbolsSharingManager.ResumeEvents();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Mirrors the data type tree as nested menu items, and every item carries its list entry
        /// in Tag. A group becomes a submenu that is filled recursively, or disabled if it is
        /// empty. Any other entry becomes a clickable item. For example, a group holding types A
        /// and B appears as a submenu listing A and B.
        /// </summary>
        private void BUildDataTypeSubMenuEntries(DataTypeList FromTheList, ToolStripMenuItem AddToSubMenu)
        {
            foreach (DataTypeListItem L in FromTheList)
            {
                ToolStripMenuItem M;
                DataTypesGroup DTG = L as DataTypesGroup;
                if (DTG != null)
                {
                    M = new ToolStripMenuItem(L.Name, null);
                    M.Enabled = (DTG.DataTypes.Count > 0);
                    if (M.Enabled)
                    {
                        BUildDataTypeSubMenuEntries(DTG.DataTypes, M);
                    }
                }
                else
                {
                    M = new ToolStripMenuItem(L.Name, null, OnDataTypeMenuNewSymbolFromClick);
                }
                M.Tag = L;
                AddToSubMenu.DropDownItems.Add(M);
            }
        }

        /// <summary>
        /// Emptied on close so that the next opening rebuilds the list from scratch without
        /// duplicating items.
        /// </summary>
        private void MenuNewSymbolFrom_DropDownClosed(object sender, EventArgs e)
        {
            MenuNewSymbolFrom.DropDownItems.Clear();
        }
        /// <summary>
        /// Unhooks, disposes and forgets the window, so the next Info click creates a fresh one.
        /// </summary>
        void _PropertyForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _PropertyForm.FormClosed -= _PropertyForm_FormClosed;
            _PropertyForm.Dispose();
            _PropertyForm = null;
        }

		/// <summary> 
		/// Release resources in use.
		/// </summary>
		/// <param name="disposing">true if managed resources should be released</param>
		protected override void Dispose( bool disposing )
		{
			// _Link is cleared directly rather than through the Link property, so the setter's
			// ContextuateMenu logic does not run during disposal. The viewer is unbound only when
			// a link was attached.
			if(disposing && components != null)
			{
				components.Dispose();
			}
            this.Enabled = false;//To be sure that no event attached to the link can run
            if (_Link != null)
			{
                //Detach Event Transmission
                DetachEventsFromLink();
                LinkContent.Link = null;
			}
			_Link = null;

			base.Dispose( disposing );
            GC.Collect();
		}


		/// <summary>
		/// Builds the layout: a panel docked to fill the page holds the menu strip and the content
		/// viewer. It also wires every menu item to the handlers above, including the opening and
		/// closing events that rebuild "New Symbol From".
		/// </summary>
		private void InitializeComponent()
		{
          
            this.Editor = new System.Windows.Forms.Panel();
            this.LinkContent = new SymbolsDisplay.LinkContentViewerCtrl();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.updateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuUpdateNow = new System.Windows.Forms.ToolStripMenuItem();
            this.updateModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuUpdate_UpdateMode_None = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuUpdate_UpdateMode_OnDemand = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuUpdate_UpdateMode_Automatic = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuUpdateInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.UIChangeSource = new System.Windows.Forms.ToolStripMenuItem();
            this.UIConnectionParameters = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuDataType = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuGroupDataTypeGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNewArray = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNewStructure = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNewFunctionBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNewEnumeration = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNewNamedType = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuSymbol = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNewSymbolGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNewSymbol = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNewSymbolFrom = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuPublish = new System.Windows.Forms.ToolStripMenuItem();
            this.UIPublish = new System.Windows.Forms.ToolStripMenuItem();
            this.UIPublishAs = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuCopyToNewInternal = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuCopyExport = new System.Windows.Forms.ToolStripMenuItem();
            this.UIMenuInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuClose = new System.Windows.Forms.ToolStripMenuItem();
            this.UIOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.UIPublishAsFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.MenuImportContent = new System.Windows.Forms.ToolStripMenuItem();
            this.Editor.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Editor
            // 
            this.Editor.Controls.Add(this.LinkContent);
            this.Editor.Controls.Add(this.menuStrip1);
            this.Editor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Editor.Location = new System.Drawing.Point(0, 0);
            this.Editor.Name = "Editor";
            this.Editor.Size = new System.Drawing.Size(742, 331);
            this.Editor.TabIndex = 1;
            // 
            // LinkContent
            // 
            this.LinkContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LinkContent.Link = null;
            this.LinkContent.Location = new System.Drawing.Point(0, 24);
            this.LinkContent.Name = "LinkContent";
            this.LinkContent.Size = new System.Drawing.Size(742, 307);
            this.LinkContent.TabIndex = 1;
            this.LinkContent.TargetInfoDisplayLanguage = null;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateToolStripMenuItem,
            this.MenuDataType,
            this.MenuSymbol,
            this.MenuPublish,
            this.MenuCopy,
            this.UIMenuInfo,
            this.MenuClose});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(742, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // updateToolStripMenuItem
            // 
            this.updateToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuUpdateNow,
            this.updateModeToolStripMenuItem,
            this.MenuUpdateInfo,
            this.UIChangeSource,
            this.UIConnectionParameters});
            this.updateToolStripMenuItem.Image = global::TortaTor.Properties.Resources.SimbolsLinkState_Menu_Update_24_24;
            this.updateToolStripMenuItem.Name = "updateToolStripMenuItem";
            this.updateToolStripMenuItem.Size = new System.Drawing.Size(73, 20);
            this.updateToolStripMenuItem.Text = "Update";
            // 
            // MenuUpdateNow
            // 
            this.MenuUpdateNow.Image = global::TortaTor.Properties.Resources.SimbolsLinkState_Menu_Update_24_24;
            this.MenuUpdateNow.Name = "MenuUpdateNow";
            this.MenuUpdateNow.Size = new System.Drawing.Size(198, 22);
            this.MenuUpdateNow.Text = "Update Now";
            this.MenuUpdateNow.Click += new System.EventHandler(this.MenuUpdateNow_Click);
            // 
            // updateModeToolStripMenuItem
            // 
            this.updateModeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuUpdate_UpdateMode_None,
            this.MenuUpdate_UpdateMode_OnDemand,
            this.MenuUpdate_UpdateMode_Automatic});
            this.updateModeToolStripMenuItem.Name = "updateModeToolStripMenuItem";
            this.updateModeToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.updateModeToolStripMenuItem.Text = "Update Mode";
            // 
            // MenuUpdate_UpdateMode_None
            // 
            this.MenuUpdate_UpdateMode_None.Name = "MenuUpdate_UpdateMode_None";
            this.MenuUpdate_UpdateMode_None.Size = new System.Drawing.Size(138, 22);
            this.MenuUpdate_UpdateMode_None.Text = "None";
            this.MenuUpdate_UpdateMode_None.Click += new System.EventHandler(this.MenuUpdate_UpdateMode_None_Click);
            // 
            // MenuUpdate_UpdateMode_OnDemand
            // 
            this.MenuUpdate_UpdateMode_OnDemand.Name = "MenuUpdate_UpdateMode_OnDemand";
            this.MenuUpdate_UpdateMode_OnDemand.Size = new System.Drawing.Size(138, 22);
            this.MenuUpdate_UpdateMode_OnDemand.Text = "On Demand";
            this.MenuUpdate_UpdateMode_OnDemand.Click += new System.EventHandler(this.MenuUpdate_UpdateMode_OnDemand_Click);
            // 
            // MenuUpdate_UpdateMode_Automatic
            // 
            this.MenuUpdate_UpdateMode_Automatic.Name = "MenuUpdate_UpdateMode_Automatic";
            this.MenuUpdate_UpdateMode_Automatic.Size = new System.Drawing.Size(138, 22);
            this.MenuUpdate_UpdateMode_Automatic.Text = "Automatic";
            this.MenuUpdate_UpdateMode_Automatic.Click += new System.EventHandler(this.MenuUpdate_UpdateMode_Automatic_Click);
            // 
            // MenuUpdateInfo
            // 
            this.MenuUpdateInfo.Name = "MenuUpdateInfo";
            this.MenuUpdateInfo.Size = new System.Drawing.Size(198, 22);
            this.MenuUpdateInfo.Text = "Update Info";
            this.MenuUpdateInfo.Click += new System.EventHandler(this.MenuUpdateInfo_Click);
            // 
            // UIChangeSource
            // 
            this.UIChangeSource.Name = "UIChangeSource";
            this.UIChangeSource.Size = new System.Drawing.Size(198, 22);
            this.UIChangeSource.Text = "Change Source";
            this.UIChangeSource.Click += new System.EventHandler(this.UIChangeSourceToolStripMenuItem_Click);
            // 
            // UIConnectionParameters
            // 
            this.UIConnectionParameters.Name = "UIConnectionParameters";
            this.UIConnectionParameters.Size = new System.Drawing.Size(198, 22);
            this.UIConnectionParameters.Text = "Connection Parameters";
            this.UIConnectionParameters.Click += new System.EventHandler(this.UIConnectionParameters_Click);
            // 
            // MenuDataType
            // 
            this.MenuDataType.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuGroupDataTypeGroup,
            this.MenuNewArray,
            this.MenuNewStructure,
            this.MenuNewFunctionBlock,
            this.MenuNewEnumeration,
            this.MenuNewNamedType});
            this.MenuDataType.Image = global::TortaTor.Properties.Resources.Types;
            this.MenuDataType.Name = "MenuDataType";
            this.MenuDataType.Size = new System.Drawing.Size(84, 20);
            this.MenuDataType.Text = "DataType";
            // 
            // MenuGroupDataTypeGroup
            // 
            this.MenuGroupDataTypeGroup.Image = global::TortaTor.Properties.Resources.TypeGroup;
            this.MenuGroupDataTypeGroup.Name = "MenuGroupDataTypeGroup";
            this.MenuGroupDataTypeGroup.Size = new System.Drawing.Size(180, 22);
            this.MenuGroupDataTypeGroup.Text = "New Group";
            this.MenuGroupDataTypeGroup.Click += new System.EventHandler(this.MenuGroupDataTypeGroup_Click);
            // 
            // MenuNewArray
            // 
            this.MenuNewArray.Image = global::TortaTor.Properties.Resources.ArrayType;
            this.MenuNewArray.Name = "MenuNewArray";
            this.MenuNewArray.Size = new System.Drawing.Size(180, 22);
            this.MenuNewArray.Text = "New Array";
            this.MenuNewArray.Click += new System.EventHandler(this.MenuNewArray_Click);
            // 
            // MenuNewStructure
            // 
            this.MenuNewStructure.Image = global::TortaTor.Properties.Resources.StructureType;
            this.MenuNewStructure.Name = "MenuNewStructure";
            this.MenuNewStructure.Size = new System.Drawing.Size(180, 22);
            this.MenuNewStructure.Text = "New Structure";
            this.MenuNewStructure.Click += new System.EventHandler(this.MenuNewStructure_Click);
            // 
            // MenuNewFunctionBlock
            // 
            this.MenuNewFunctionBlock.Image = global::TortaTor.Properties.Resources.FunctionBlockType;
            this.MenuNewFunctionBlock.Name = "MenuNewFunctionBlock";
            this.MenuNewFunctionBlock.Size = new System.Drawing.Size(180, 22);
            this.MenuNewFunctionBlock.Text = "New Function Block";
            this.MenuNewFunctionBlock.Click += new System.EventHandler(this.MenuNewFunctionBlock_Click);
            // 
            // MenuNewEnumeration
            // 
            this.MenuNewEnumeration.Image = global::TortaTor.Properties.Resources.EnumerationType;
            this.MenuNewEnumeration.Name = "MenuNewEnumeration";
            this.MenuNewEnumeration.Size = new System.Drawing.Size(180, 22);
            this.MenuNewEnumeration.Text = "New Enumeration";
            this.MenuNewEnumeration.Click += new System.EventHandler(this.MenuNewEnumeration_Click);
            // 
            // MenuNewNamedType
            // 
            this.MenuNewNamedType.Image = global::TortaTor.Properties.Resources.NamedType;
            this.MenuNewNamedType.Name = "MenuNewNamedType";
            this.MenuNewNamedType.Size = new System.Drawing.Size(180, 22);
            this.MenuNewNamedType.Text = "New Named Type";
            this.MenuNewNamedType.Click += new System.EventHandler(this.MenuNewNamedType_Click);
            // 
            // MenuSymbol
            // 
            this.MenuSymbol.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuNewSymbolGroup,
            this.MenuNewSymbol,
            this.MenuNewSymbolFrom});
            this.MenuSymbol.Image = global::TortaTor.Properties.Resources.Symbols;
            this.MenuSymbol.Name = "MenuSymbol";
            this.MenuSymbol.Size = new System.Drawing.Size(75, 20);
            this.MenuSymbol.Text = "Symbol";
            this.MenuSymbol.DropDownOpening += new System.EventHandler(this.MenuSymbol_DropDownOpening);
            // 
            // MenuNewSymbolGroup
            // 
            this.MenuNewSymbolGroup.Image = global::TortaTor.Properties.Resources.SymbolGroup;
            this.MenuNewSymbolGroup.Name = "MenuNewSymbolGroup";
            this.MenuNewSymbolGroup.Size = new System.Drawing.Size(172, 22);
            this.MenuNewSymbolGroup.Text = "New Group";
            this.MenuNewSymbolGroup.Click += new System.EventHandler(this.MenuNewSymbolGroup_Click);
            // 
            // MenuNewSymbol
            // 
            this.MenuNewSymbol.Name = "MenuNewSymbol";
            this.MenuNewSymbol.Size = new System.Drawing.Size(172, 22);
            this.MenuNewSymbol.Text = "New Symbol";
            this.MenuNewSymbol.Click += new System.EventHandler(this.MenuNewSymbol_Click);
            // 
            // MenuNewSymbolFrom
            // 
            this.MenuNewSymbolFrom.Name = "MenuNewSymbolFrom";
            this.MenuNewSymbolFrom.Size = new System.Drawing.Size(172, 22);
            this.MenuNewSymbolFrom.Text = "New Symbol From";
            this.MenuNewSymbolFrom.DropDownClosed += new System.EventHandler(this.MenuNewSymbolFrom_DropDownClosed);
            this.MenuNewSymbolFrom.DropDownOpening += new System.EventHandler(this.MenuNewSymbolFrom_DropDownOpening);
            // 
            // MenuPublish
            // 
            this.MenuPublish.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UIPublish,
            this.UIPublishAs});
            this.MenuPublish.Name = "MenuPublish";
            this.MenuPublish.Size = new System.Drawing.Size(58, 20);
            this.MenuPublish.Text = "Publish";
            // 
            // UIPublish
            // 
            this.UIPublish.Name = "UIPublish";
            this.UIPublish.Size = new System.Drawing.Size(129, 22);
            this.UIPublish.Text = "Publish";
            this.UIPublish.Click += new System.EventHandler(this.UIPublish_Click);
            // 
            // UIPublishAs
            // 
            this.UIPublishAs.Name = "UIPublishAs";
            this.UIPublishAs.Size = new System.Drawing.Size(129, 22);
            this.UIPublishAs.Text = "Publish As";
            this.UIPublishAs.Click += new System.EventHandler(this.UIPublishAs_Click);
            // 
            // MenuCopy
            // 
            this.MenuCopy.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuCopyToNewInternal,
            this.MenuCopyExport,
            this.MenuImportContent});
            this.MenuCopy.Name = "MenuCopy";
            this.MenuCopy.Size = new System.Drawing.Size(47, 20);
            this.MenuCopy.Text = "Copy";
            // 
            // MenuCopyToNewInternal
            // 
            this.MenuCopyToNewInternal.Name = "MenuCopyToNewInternal";
            this.MenuCopyToNewInternal.Size = new System.Drawing.Size(252, 22);
            this.MenuCopyToNewInternal.Text = "Copy this link to New internal link";
            this.MenuCopyToNewInternal.Click += new System.EventHandler(this.MenuCopyToNewInternal_Click);
            // 
            // MenuCopyExport
            // 
            this.MenuCopyExport.Name = "MenuCopyExport";
            this.MenuCopyExport.Size = new System.Drawing.Size(252, 22);
            this.MenuCopyExport.Text = "Export as CSV";
            this.MenuCopyExport.Click += new System.EventHandler(this.MenuCoppyExport_Click);
            // 
            // UIMenuInfo
            // 
            this.UIMenuInfo.Name = "UIMenuInfo";
            this.UIMenuInfo.Size = new System.Drawing.Size(40, 20);
            this.UIMenuInfo.Text = "Info";
            this.UIMenuInfo.Click += new System.EventHandler(this.UIMenuInfoClick);
            // 
            // MenuClose
            // 
            this.MenuClose.Image = global::TortaTor.Properties.Resources.SimbolsLink_Menu_Icon_Suppress_24x24;
            this.MenuClose.Name = "MenuClose";
            this.MenuClose.Size = new System.Drawing.Size(64, 20);
            this.MenuClose.Text = "Close";
            this.MenuClose.Click += new System.EventHandler(this.MenuClose_Click);
            // 
            // UIOpenFileDialog
            // 
            this.UIOpenFileDialog.FileName = "Change Source";
            this.UIOpenFileDialog.SupportMultiDottedExtensions = true;
            // 
            // UIPublishAsFileDialog
            // 
            this.UIPublishAsFileDialog.Title = "Publish As File Format";
            // 
            // MenuImportContent
            // 
            this.MenuImportContent.Name = "MenuImportContent";
            this.MenuImportContent.Size = new System.Drawing.Size(252, 22);
            this.MenuImportContent.Text = "Import Content";
            this.MenuImportContent.Click += new System.EventHandler(this.MenuImportContent_Click);
            // 
            // EditorPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Editor);
            this.Name = "EditorPage";
            this.Size = new System.Drawing.Size(742, 331);
            this.Editor.ResumeLayout(false);
            this.Editor.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);

		}
	}
}
