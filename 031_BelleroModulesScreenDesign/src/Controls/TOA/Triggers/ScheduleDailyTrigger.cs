/*
 * A trigger block with no bindable values of its own that registers its own default style key. It
 * is 320 wide and 40 high, with a single Bottom connector at (20, 40) on its bottom edge.
 */
using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class ScheduleDailyTrigger : AbstractTriggerBlock
    {
        static ScheduleDailyTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScheduleDailyTrigger), new FrameworkPropertyMetadata(typeof(ScheduleDailyTrigger)));
        }

        public ScheduleDailyTrigger()
        {
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 40.0)));
            Width = 320;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }
    }
}
