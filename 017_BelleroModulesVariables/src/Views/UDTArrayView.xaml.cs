/*
 * Code-behind for the array editor grid view; it only loads its XAML markup.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.Variables.Views
{
    public partial class ArrayEditorView : BaseGridView
    {
        public ArrayEditorView() => InitializeComponent();
    }
}
