/*
 * Code-behind for the alarm toolbar view. Its constructor, excluded from coverage, only loads the
 * XAML.
 */
using Bellero.Utilities;


namespace Bellero.Modules.Alarm.Views
{
    /// <summary>
    /// Interaction logic for AlarmToolBarView.xaml
    /// </summary>

    public partial class AlarmToolBarView
    {
        [CoverageExcludeAttribute]
        public AlarmToolBarView()
        {
            InitializeComponent();
        }
    }
}
