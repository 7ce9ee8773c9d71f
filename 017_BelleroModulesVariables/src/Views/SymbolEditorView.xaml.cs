/*
 * Code-behind for a grid view that only loads its XAML markup.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.Variables.Views
{
    public partial class SymbolEditorView : BaseGridView
    {
        public SymbolEditorView() => InitializeComponent();
    }
}
