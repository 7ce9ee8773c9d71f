/*
 * Code-behind for the Level alarm grid. It loads its XAML and passes cell mouse-leave events to a
 * shared helper.
 */
using System.Windows;
using Bellero.CommonControls.Utility;
using Bellero.Utilities;

namespace Bellero.Modules.Alarm.Views
{
    /// <summary>
    /// Interaction logic for LevelAlarmGridView.xaml
    /// </summary>
    public partial class LevelAlarmGridView
    {
        [CoverageExcludeAttribute]
        public LevelAlarmGridView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unlike the other grid views, this handler takes RoutedEventArgs, and it forwards them to
        /// the same helper.
        /// </summary>
        private void Cell_MouseLeave(object sender, RoutedEventArgs args)
        {
            MouseActionUtility.DataGridCell_MouseLeave(sender, args);
        }
    }
}
