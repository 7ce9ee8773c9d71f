/*
 * A trigger block with no bindable values of its own that registers its own default style key. It
 * is 320 wide and 90 high, with a single Bottom connector at (20, 90) on its bottom edge.
 */
using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class ScheduleYearlyTrigger : AbstractTriggerBlock
    {
        static ScheduleYearlyTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScheduleYearlyTrigger), new FrameworkPropertyMetadata(typeof(ScheduleYearlyTrigger)));
        }

        public ScheduleYearlyTrigger()
        {
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 90.0)));
            Width = 320;
            Height = 90;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }
    }
}
