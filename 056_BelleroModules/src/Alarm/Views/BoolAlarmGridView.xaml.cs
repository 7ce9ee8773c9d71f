/*
 * Code-behind for the Bool alarm grid. It loads its XAML and passes cell mouse-leave events to a
 * shared helper.
 */
using System.Windows;
using Bellero.CommonControls.Utility;
using Bellero.Utilities;

namespace Bellero.Modules.Alarm.Views
{
    public partial class BoolAlarmGridView
    {
        [CoverageExcludeAttribute]
        public BoolAlarmGridView()
        {
            
            InitializeComponent();
        }

        private void Cell_MouseLeave(object sender, System.Windows.Input.MouseEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }
    }
}
