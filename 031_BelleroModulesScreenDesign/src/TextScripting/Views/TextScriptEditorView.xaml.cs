using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.TextScripting.Views
{
    /// <summary>
    /// Shows the web view that the text script editor's view model holds.
    /// </summary>
    public partial class TextScriptEditorView : UserControl
    {
        public TextScriptEditorView()
        {
            InitializeComponent();
        }
    }
}
