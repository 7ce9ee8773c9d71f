/*
 * Code-behind for the UDT editor grid view; it only loads its XAML markup.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.Variables.Views
{
    public partial class UdtEditorView : BaseGridView
    {
        public UdtEditorView() => InitializeComponent();
    }
}
