/*
 * Code-behind for the all-alarms grid. It loads its XAML and passes cell mouse-leave events to a
 * shared helper.
 */
using System.Windows;
using Bellero.CommonControls.Utility;
using Bellero.Utilities;

namespace Bellero.Modules.Alarm.Views
{
    /// <summary>
    /// Interaction logic for AllAlarmsGridView.xaml
    /// </summary>
    public partial class AllAlarmsGridView
    {
        [CoverageExcludeAttribute]
        public AllAlarmsGridView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes sender and args unchanged to MouseActionUtility, as the other grid views do.
        /// </summary>
        private void Cell_MouseLeave(object sender, System.Windows.Input.MouseEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }
    }
}
