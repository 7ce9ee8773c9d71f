/*
 * Code-behind for a grid-based editor view that only loads its markup.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.DataLogging.Views
{
    public partial class AllLoggingEditorView : BaseGridView
    {
        public AllLoggingEditorView()
        {
            InitializeComponent();
        }
    }
}
