/*
 * Defines a block with no parameters: a fixed shape, 200 wide and one connect area high, with Top
 * and Bottom connectors and frozen fill and text brushes.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public sealed class CancelOperator : AbstractBlock
    {
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;

        /// <summary>
        /// The brushes are frozen once for the type, so all instances share the same ones.
        /// </summary>
        static CancelOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CancelOperator), new FrameworkPropertyMetadata(typeof(CancelOperator)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);

            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        /// <summary>
        /// No layout overrides exist, so the size set here stays unless a caller or the base class
        /// changes it.
        /// </summary>
        public CancelOperator()
        {
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(ConnectAreaWidth, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(ConnectAreaWidth, ConnectAreaHeight)));

            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
            Width = 200;
            Height = ConnectAreaHeight;
        }

        protected override Brush BackgroundBrush => backgroundBrush;

        protected override Brush ForegroundBrush => foregroundBrush;
    }
}
