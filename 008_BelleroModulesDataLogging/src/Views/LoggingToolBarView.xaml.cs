/*
 * Code-behind for a toolbar user control that only loads its markup.
 */
using System.Windows.Controls;

namespace Bellero.Modules.DataLogging.Views
{
    public partial class LoggingToolBarView : UserControl
    {
        public LoggingToolBarView()
        {
            InitializeComponent();
        }
    }
}
