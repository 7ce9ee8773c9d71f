/*
 * Holds the editor's project state in static members: the current project file name, whether it
 * may or must be saved, one editor controller per shared link, and display and format settings
 * kept in the current user's registry. The constructor must run once before other use, since it
 * creates the editor list, loads settings and subscribes to the sharing manager's link added and
 * removed events. Those events, and the state and update events of each added link, set the save
 * flags. Open, new and save operations clear the flags and raise static events so the interface
 * can refresh. Close clears the links and writes the settings back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
using JaldeMex;
using JaldeMex.SymbolSharing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace TortaTor
{
    class ProjectManager
    {
        /// <summary>
        /// The current culture name becomes both the default and the current display language; the
        /// field is assigned directly, so the thread's UI culture is not changed here.
        /// </summary>
        public ProjectManager()
        {
            _Editors = new List<LinkEditorControler>();
            ReadRegistry();
            _DefaultTargetInfoDisplayLanguage = System.Globalization.CultureInfo.CurrentCulture.Name;
            _CurrentTargetInfoDisplayLanguage = _DefaultTargetInfoDisplayLanguage;
            _DefaultManufacturer = "Zallanex-Electric";
            _DefaultEquipmentKind = "Any";
            SymbolsSharingManager.LogFileName = "Reportlog.txt";
            SymbolsSharingManager.OnLinkAdded += SymbolsSharingManager_OnLinkAdded;
            SymbolsSharingManager.OnLinkRemoved += SymbolsSharingManager_OnLinkRemoved;
            // Goes through the property, so OnCanSaveProjectChanged is raised here as well.
            CanSaveProject = false;
            _NeedToSaveProject = false;
        }
        public static string CurrentProjectFileName
        {
            get
            { return _CurrentProjectFileName; }
        }

		/// <summary>
		/// When true, added links get no editor, no event subscriptions and do not make the project
		/// savable; removals are then not counted as changes either.
		/// </summary>
		public static bool DoNotAddEditorForAddedLinks { get; set; }

        #region public events

        public static event EventHandler OnCanSaveProjectChanged;
        public static event EventHandler OnProjectOperationCompleted;        
        public static event EditorAddedEventHandler OnEditorAdded;
        public static event EventHandler OnProjectFileNameChanged;

        #endregion
        #region public properties
        /// <summary>
        /// Raises OnCanSaveProjectChanged with null sender and arguments on every assignment, even
        /// when the value does not change; only this class can assign it.
        /// </summary>
        public static bool CanSaveProject
        {
            get 
            { return _CanSaveProject; }
            private set 
            { 
                _CanSaveProject = value;
                if (OnCanSaveProjectChanged != null)
                {
                    OnCanSaveProjectChanged(null, null);
                }
            }
        }
        /// <summary>
        /// Set true by link removals, link updates and write-side connections; cleared by open, new
        /// and successful saves.
        /// </summary>
        public static bool NeedToSaveProject
        {
            get
            { return _NeedToSaveProject; }
        }

        #region content properties
        /// <summary>
        /// the editor usable to manager added links.
        /// </summary>
        public static List<LinkEditorControler> Editors
        {
            get { return _Editors; }
        }


        /// <summary>
        /// The default language used to display target information
        /// </summary>
        public static String DefaultTargetInfoDisplayLanguage
        {
            get { return _DefaultTargetInfoDisplayLanguage; }
        }

        /// <summary>
        /// The current language used to display target information
        /// </summary>
        public static String CurrentTargetInfoDisplayLanguage
        {
            get { return _CurrentTargetInfoDisplayLanguage; }
            // Only a changed name updates the field and the calling thread's UI culture.
            set
            {
                if (_CurrentTargetInfoDisplayLanguage != value)
                {
                    _CurrentTargetInfoDisplayLanguage = value;
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(_CurrentTargetInfoDisplayLanguage);
                }
            }
        }

        /// <summary>
        /// Built on each call from the thread's current UI culture rather than from the stored
        /// default, so it follows changes made through CurrentTargetInfoDisplayLanguage.
        /// </summary>
        public static LanguageListEntry DefaultTargetInfoDisplayLanguageEntry
        {
            get { return new LanguageListEntry(System.Globalization.CultureInfo.CurrentUICulture.Name, true); }
        }
        /// <summary>
        /// The default manufacturer (JaldeMex)
        /// </summary>
        public static String DefaultManufacturer
        {
            get { return _DefaultManufacturer; }
            set { _DefaultManufacturer = value; }
        }

        /// <summary>
        /// The default Equipment kind
        /// </summary>
        public static String DefaultEquipmentKind
        {
            get { return _DefaultEquipmentKind; }
            set { _DefaultEquipmentKind = value; }
        }

        public static bool ReSelectLastUsedFormat
        {
            get { return _ReSelectLastUsedFormat; }
            set { _ReSelectLastUsedFormat = value; }
        }
        public static String LastFormatID
        {
            get { return _LastFormatID; }
            set { _LastFormatID = value; }
        }
        #endregion
        #endregion
       
        #region public methods
        /// <summary>
        /// Called from Main's finally block; links are cleared before the settings are written, and
        /// WriteRegistry swallows its own failures.
        /// </summary>
        public static void Close()
        {
            SymbolsSharingManager.LinkList.Clear(null);
            WriteRegistry();
        }
        /// <summary>
        /// Disposes each controller and empties the list; the link event subscriptions made when
        /// the controllers were added are left in place.
        /// </summary>
        public static void ClearEditors()
        {
            foreach (LinkEditorControler aEditor in _Editors)
            {
                aEditor.Dispose();
            }
            _Editors.Clear();
        }
        #region Files Handling
        /// <summary>
        /// A cancelled dialog leaves the current project untouched.
        /// </summary>
        public static void SelectOpenProject()
        {
            OpenFileDialog aOpenFileDialog = new OpenFileDialog();

            aOpenFileDialog.DefaultExt = "SSEConf";
            aOpenFileDialog.Filter = "Zallanex Electric Symbol Editor Configuration Files|*.SSEConf";

            if (aOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                OpenProject(aOpenFileDialog.FileName);
            }
            aOpenFileDialog.Dispose();
        }
        /// <summary>
        /// The name is stored before the restore, so handlers of OnProjectFileNameChanged read the
        /// new one. The flags are reset last, which clears any save state that link events may set
        /// during the restore.
        /// </summary>
        public static void OpenProject(string WithProjectFileName)
        {
            _CurrentProjectFileName = WithProjectFileName;
            string WorkingDirectory = Path.GetDirectoryName(_CurrentProjectFileName);          
            SymbolsSharingManager.RestoreSharingContentAndCheck(_CurrentProjectFileName);
            if (OnProjectFileNameChanged != null)
            {
                OnProjectFileNameChanged(null, null);
            }
            if (OnProjectOperationCompleted != null)
            {
                OnProjectOperationCompleted(null, null);
            }
            CanSaveProject = false;
            _NeedToSaveProject = false;
            _NeedToSelectProjectFileName = false;
        }
        /// <summary>
        /// A project that has never been given a file name goes through SaveAsProject; otherwise
        /// content is written to the current file. OnProjectOperationCompleted is raised in both
        /// cases, including when the Save As dialog is cancelled.
        /// </summary>
        public static void SaveProject()
        {
            if (_NeedToSelectProjectFileName)
            {
                SaveAsProject();
            }
            else
            {
                SymbolsSharingManager.SaveSharingContent(_CurrentProjectFileName);
                CanSaveProject = false;
                _NeedToSaveProject = false;

            }
            if (OnProjectOperationCompleted != null)
            {
                OnProjectOperationCompleted(null, null);
            }
        }
        /// <summary>
        /// Content is written before the name is switched, so an exception from the save leaves the
        /// previous name and flags in place; a cancelled dialog changes nothing.
        /// </summary>
        public static void SaveAsProject()
        {
            SaveFileDialog aSaveFileDialog = new SaveFileDialog();

            aSaveFileDialog.DefaultExt = "SSEConf";
            aSaveFileDialog.Filter = "Zallanex Electric Symbol Editor Configuration Files|*.SSEConf";
            aSaveFileDialog.SupportMultiDottedExtensions = true;
            aSaveFileDialog.Title = "Save Configuration";

            if (aSaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                SymbolsSharingManager.SaveSharingContent(aSaveFileDialog.FileName);
                _CurrentProjectFileName = aSaveFileDialog.FileName;
                if (OnProjectFileNameChanged != null)
                {
                    OnProjectFileNameChanged(null, null);
                }
                CanSaveProject = false;
                _NeedToSaveProject = false; 
                _NeedToSelectProjectFileName = false;
            }
            aSaveFileDialog.Dispose();
        }
        /// <summary>
        /// Marks the project as needing a file name, so the first SaveProject opens the Save As
        /// dialog. The completion event is raised here before the file name event, the reverse of
        /// OpenProject.
        /// </summary>
        public static void NewProject()
        {
            SymbolsSharingManager.Clear();
            // Placeholder name, the same as the field's initial value; saving asks for a real name
            // while _NeedToSelectProjectFileName is true.
            _CurrentProjectFileName = "NewProject";
            if (OnProjectOperationCompleted != null)
            {
                OnProjectOperationCompleted(null, null);
            }
            if (OnProjectFileNameChanged != null)
            {
                OnProjectFileNameChanged(null, null);
            }
            CanSaveProject = false;
            _NeedToSaveProject = false;
            _NeedToSelectProjectFileName = true;
        }
        #endregion
        #endregion
        #region private static methods
        /// <summary>
        /// Missing keys are created, in which case no values are read and the defaults stay. Any
        /// exception, including a ReSelectLastUsedFormat value that is not an integer, is swallowed
        /// and leaves the remaining fields at their defaults.
        /// </summary>
        private static void ReadRegistry()
        {
            try
            {
                RegistryKey aSoftwareRootKey = Registry.CurrentUser.OpenSubKey("Software");
                RegistryKey aSERootKey = aSoftwareRootKey.OpenSubKey("Zallanex Electric", true);
                RegistryKey aToolRootKey;
                if (aSERootKey != null)
                {
                    aToolRootKey = aSERootKey.OpenSubKey("TortaTor");
                    if (aToolRootKey != null)
                    {
                        object aValue;
                        aValue = aToolRootKey.GetValue("ReSelectLastUsedFormat");
                        if (aValue != null)
                        {
                            // Only a stored 1 means true; 0 or any other integer gives false.
                            _ReSelectLastUsedFormat = ((int)aValue == 1);
                        }
                        aValue = aToolRootKey.GetValue("LastFormatID");
                        if (aValue != null)
                        {
                            _LastFormatID = aValue.ToString();
                        }

                    }

                    else
                    {
                        aToolRootKey = aSERootKey.CreateSubKey("TortaTor", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }

                }
                else
                {
                    aSERootKey = aSoftwareRootKey.CreateSubKey("Zallanex Electric", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    aToolRootKey = aSERootKey.CreateSubKey("TortaTor", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// CreateSubKey opens the keys when they exist and creates them otherwise. The flag is
        /// stored as a DWord 1 or 0, the form ReadRegistry expects.
        /// </summary>
        private static void WriteRegistry()
        {
            try
            {
                RegistryKey aSoftwareRootKey = Registry.CurrentUser.OpenSubKey("Software", true);
                RegistryKey aSERootKey = aSoftwareRootKey.CreateSubKey("Zallanex Electric", RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (aSERootKey != null)
                {
                    RegistryKey aToolRootKey = aSERootKey.CreateSubKey("TortaTor", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    if (aToolRootKey != null)
                    {
                        int aValue = 0;
                        if (_ReSelectLastUsedFormat)
                        {
                            aValue = 1;
                        }
                        aToolRootKey.SetValue("ReSelectLastUsedFormat", aValue, RegistryValueKind.DWord);
                        aToolRootKey.SetValue("LastFormatID", _LastFormatID, RegistryValueKind.String);
                    }
                }
            }
            catch
            {

            }
        }
        #endregion
        #region private methods
        /// <summary>
        /// Adds the editor and raises OnEditorAdded before UpdateState, so listeners already hold
        /// the control when its state is refreshed. The project becomes savable, but
        /// NeedToSaveProject is not set by an addition alone.
        /// </summary>
        private void SymbolsSharingManager_OnLinkAdded(Object Obj, ISymbolsLink CreatedLink)
        {
			if (!DoNotAddEditorForAddedLinks)
			{
				CanSaveProject = true;
				LinkEditorControler aEditor = new LinkEditorControler(CreatedLink);
				Editors.Add(aEditor);
				if (OnEditorAdded != null)
				{
					OnEditorAdded(aEditor);
				}
				aEditor.UpdateState();
				CreatedLink.OnStateChanged += this.Link_OnStateChanged;
				CreatedLink.OnLinkUpdated += this.Link_OnLinkUpdated;
			}
        }

        private void SymbolsSharingManager_OnLinkRemoved(Object Obj, ISymbolsLink LinkInfo)
        {
            LinkInfo.OnStateChanged -= this.Link_OnStateChanged;
            LinkInfo.OnLinkUpdated -= this.Link_OnLinkUpdated;
            // A removal is an unsaved change, so saving stays enabled even when no link is left.
            // Links added without an editor (export and import copies) are not part of it.
            if (!DoNotAddEditorForAddedLinks)
            {
                _NeedToSaveProject = true;
                CanSaveProject = true;
            }
        }
        /// <summary>
        /// Only links with no connection or a write-direction connection count. Reaching
        /// TARGET_CONNECTED then marks the project changed, while read-direction links and other
        /// states leave the flags alone.
        /// </summary>
        private void Link_OnStateChanged(Object Obj, ISymbolsLink LinkInfo)
        {
            if ((LinkInfo.Connection == null) || 
                (LinkInfo.Connection.Direction == SymbolsFormatAccess.DIRECTION_WRITE_TO))
            {
                if (LinkInfo.State == SymbolsLinkState.TARGET_CONNECTED)
                {
                    _NeedToSaveProject = true;
                    CanSaveProject = true;
                }
            }
        }
        /// <summary>
        /// Any update of a subscribed link counts as an unsaved change.
        /// </summary>
        private void Link_OnLinkUpdated(Object Obj, ISymbolsLink LinkInfo)
        {
            _NeedToSaveProject = true;
            CanSaveProject = true;
        }
        #endregion
        #region static members
        /// <summary>
        /// Used when the registry holds no LastFormatID value.
        /// </summary>
        private static string _LastFormatID = "0";
        /// <summary>
        /// Created by the constructor; null until then.
        /// </summary>
        private static List<LinkEditorControler> _Editors;
        private static string _DefaultTargetInfoDisplayLanguage;
        private static string _CurrentTargetInfoDisplayLanguage;
        private static string _DefaultManufacturer;
        private static string _DefaultEquipmentKind;
        private static bool _CanSaveProject = false;
        /// <summary>
        /// True only for a project started by NewProject and not yet saved under a name.
        /// </summary>
        private static bool _NeedToSelectProjectFileName = false;
        private static string _CurrentProjectFileName = "NewProject";
        private static bool _NeedToSaveProject = false;
        private static bool _ReSelectLastUsedFormat;
        #endregion
    }
}
