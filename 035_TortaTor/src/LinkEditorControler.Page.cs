/*
 * Implements the controller's partial methods: CreatesEditor fills the tab with a docked
 * EditorPage showing the link and language, and EditorLanguageChanged forwards later language
 * changes.
 */
using System.Windows.Forms;

namespace TortaTor
{
    /// <summary>
    /// The EditorPage of the link, in the tab of the controler.
    /// </summary>
    public partial class LinkEditorControler
    {
        private EditorPage _Page;

        public EditorPage Page
        {
            get { return _Page; }
        }

        partial void CreatesEditor()
        {
            _Page = new EditorPage(this);
            _Page.Dock = DockStyle.Fill;
            _Tab.Controls.Add(_Page);
            _Page.Link = _Link;
            _Page.TargetInfoDisplayLanguage = _TargetInfoDisplayLanguage;
        }

        partial void EditorLanguageChanged()
        {
            // The page is null until CreatesEditor runs, so the check skips a page not built yet.
            if (_Page != null) _Page.TargetInfoDisplayLanguage = _TargetInfoDisplayLanguage;
        }
    }
}
