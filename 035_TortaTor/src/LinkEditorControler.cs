using System;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace TortaTor
{
    /// <summary>
    /// Ties one link of the project to its editor: the tab page the main window holds it in and
    /// the EditorPage that shows and edits it (LinkEditorControler.Page.cs). The editor goes away
    /// with its link.
    /// </summary>
    public partial class LinkEditorControler : IDisposable
    {
        private ISymbolsLink _Link;
        private TabPage _Tab;
        private string _TargetInfoDisplayLanguage;
        private bool _Disposed;

        public LinkEditorControler(ISymbolsLink ForLink)
        {
            _Link = ForLink;
            _Tab = new TabPage();
            _TargetInfoDisplayLanguage = ProjectManager.CurrentTargetInfoDisplayLanguage;
            CreatesEditor();
            _Link.OnStateChanged += Link_OnChanged;
            _Link.OnLinkUpdated += Link_OnChanged;
            SymbolsSharingManager.OnLinkRemoved += SymbolsSharingManager_OnLinkRemoved;
        }

        public ISymbolsLink Link
        {
            get { return _Link; }
        }

        /// <summary>
        /// The tab page that holds the editor; the main window adds it to its tabs.
        /// </summary>
        public TabPage Tab
        {
            get { return _Tab; }
        }

        /// <summary>
        /// The language the editor shows the target information in.
        /// </summary>
        public string TargetInfoDisplayLanguage
        {
            get { return _TargetInfoDisplayLanguage; }
            set
            {
                _TargetInfoDisplayLanguage = value;
                EditorLanguageChanged();
            }
        }

        /// <summary>
        /// Puts the editor of the link in the tab.
        /// </summary>
        partial void CreatesEditor();

        partial void EditorLanguageChanged();

        /// <summary>
        /// Shows the link name and state on the tab.
        /// </summary>
        public void UpdateState()
        {
            if (_Disposed) return;
            string Title = _Link.Name;
            if (_Link.ReadOnly) Title += " (read only)";
            _Tab.Text = Title;
            _Tab.ToolTipText = _Link.Name + " : " + _Link.State.ToString();
        }

        public void Dispose()
        {
            if (_Disposed) return;
            _Disposed = true;
            _Link.OnStateChanged -= Link_OnChanged;
            _Link.OnLinkUpdated -= Link_OnChanged;
            SymbolsSharingManager.OnLinkRemoved -= SymbolsSharingManager_OnLinkRemoved;
            if (_Tab.Parent != null) _Tab.Parent.Controls.Remove(_Tab);
            _Tab.Dispose();
        }

        private void Link_OnChanged(object Obj, ISymbolsLink LinkInfo)
        {
            if (_Tab.InvokeRequired)
            {
                _Tab.BeginInvoke(new LinkEventHandler(Link_OnChanged), Obj, LinkInfo);
                return;
            }
            UpdateState();
        }

        private void SymbolsSharingManager_OnLinkRemoved(object Obj, ISymbolsLink LinkInfo)
        {
            if (LinkInfo == _Link)
            {
                ProjectManager.Editors.Remove(this);
                Dispose();
            }
        }
    }
}
