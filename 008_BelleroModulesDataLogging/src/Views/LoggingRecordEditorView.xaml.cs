/*
 * Code-behind for a grid-based record editor view that only loads its markup.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.DataLogging.Views
{
    public partial class LoggingRecordEditorView : BaseGridView
    {
        public LoggingRecordEditorView()
        {
            InitializeComponent();
        }
    }
}
