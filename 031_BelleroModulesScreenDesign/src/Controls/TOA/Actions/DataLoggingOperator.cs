/*
 * Defines a fixed 330-wide block with Top and Bottom connectors and no parameter slot.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public sealed class DataLoggingOperator : AbstractBlock
    {
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;

        static DataLoggingOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataLoggingOperator), new FrameworkPropertyMetadata(typeof(DataLoggingOperator)));

            // Each brush is frozen inline when CanFreeze allows it, the same check that
            // FreezeHelper.FreezeFreezable makes.
            var bgBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            if (bgBrush.CanFreeze)
            {
                bgBrush.Freeze();
            }

            // The brush is assigned only after freezing, so the shared readonly field only ever
            // holds the frozen brush.
            backgroundBrush = bgBrush;

            var fgBrush = new SolidColorBrush(Colors.White);
            if (fgBrush.CanFreeze)
            {
                fgBrush.Freeze();
            }

            foregroundBrush = fgBrush;
        }

        /// <summary>
        /// No layout overrides exist, so the width of 330 and the connect-area height stay as set
        /// here.
        /// </summary>
        public DataLoggingOperator()
        {
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(ConnectAreaWidth, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(ConnectAreaWidth, ConnectAreaHeight)));

            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
            Width = 330;
            Height = ConnectAreaHeight;
        }

        protected override Brush BackgroundBrush => backgroundBrush;

        protected override Brush ForegroundBrush => foregroundBrush;
    }
}
