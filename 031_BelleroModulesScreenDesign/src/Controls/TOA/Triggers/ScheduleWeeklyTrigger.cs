/*
 * A trigger block with no bindable values of its own that registers its own default style key. It
 * is 320 wide and 60 high, with a single Bottom connector at (20, 60) on its bottom edge.
 */
using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class ScheduleWeeklyTrigger : AbstractTriggerBlock
    {
        static ScheduleWeeklyTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScheduleWeeklyTrigger), new FrameworkPropertyMetadata(typeof(ScheduleWeeklyTrigger)));
        }

        public ScheduleWeeklyTrigger()
        {
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 60.0)));
            Width = 320;
            Height = 60;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }
    }
}
