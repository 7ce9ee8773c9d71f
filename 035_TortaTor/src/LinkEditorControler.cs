using System;
using System.Windows.Forms;
using JaldeMex.SymbolSharing;

namespace TortaTor
{
    /// <summary>
    /// Ties one link of the project to its editor: the EditorPage that shows and edits it and the
    /// tab page the main window holds it in. The editor goes away with its link.
    /// </summary>
    public class LinkEditorControler : IDisposable
    {
        private ISymbolsLink _Link;
        private EditorPage _Page;
        private TabPage _Tab;
        private bool _Disposed;

        public LinkEditorControler(ISymbolsLink ForLink)
        {
            _Link = ForLink;
            _Page = new EditorPage(this);
            _Page.Dock = DockStyle.Fill;
            _Tab = new TabPage();
            _Tab.Controls.Add(_Page);
            _Page.Link = ForLink;
            _Page.TargetInfoDisplayLanguage = ProjectManager.CurrentTargetInfoDisplayLanguage;
            _Link.OnStateChanged += Link_OnChanged;
            _Link.OnLinkUpdated += Link_OnChanged;
            SymbolsSharingManager.OnLinkRemoved += SymbolsSharingManager_OnLinkRemoved;
        }

        public ISymbolsLink Link
        {
            get { return _Link; }
        }

        public EditorPage Page
        {
            get { return _Page; }
        }

        /// <summary>
        /// The tab page that holds the editor; the main window adds it to its tabs.
        /// </summary>
        public TabPage Tab
        {
            get { return _Tab; }
        }

        public string TargetInfoDisplayLanguage
        {
            get { return _Page.TargetInfoDisplayLanguage; }
            set { _Page.TargetInfoDisplayLanguage = value; }
        }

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
