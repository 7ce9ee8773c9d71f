/*
 * A fixed-width statement block with Top and Bottom connectors for stacking in a statement chain.
 * It uses the same colours as the alarm group block but its own frozen brush instances.
 */
using System.Windows;
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public sealed class AlarmSummaryOperator : AbstractBlock
    {
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;

        static AlarmSummaryOperator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AlarmSummaryOperator), new FrameworkPropertyMetadata(typeof(AlarmSummaryOperator)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public AlarmSummaryOperator()
        {
            // The connector layout is the same as the other simple statements: minus on top at
            // (20, 0), plus on the bottom at (20, 40).
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
            // Only the width is set here; the height comes from the base class or the style.
            Width = 610;
        }

        /// <see cref="AbstractBlock.BackgroundBrush" />
        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        /// <see cref="AbstractBlock.ForegroundBrush" />
        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }
    }
}
