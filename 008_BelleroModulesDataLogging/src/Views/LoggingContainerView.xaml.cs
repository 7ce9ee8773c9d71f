/*
 * Code-behind for a store-specific container view that only loads its markup.
 */
using Bellero.Core.Controls;

namespace Bellero.Modules.DataLogging.Views
{
    public partial class LoggingContainerView : StoreSpecificView
    {
        public LoggingContainerView()
        {
            InitializeComponent();
        }
    }
}
