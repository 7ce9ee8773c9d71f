/*
 * Defines a fixed-size action block with one connector on top and one on the bottom and no
 * parameter slots. All instances share a pair of static brushes built once in the static
 * constructor, and the instance constructor assigns them to Fill and Foreground through the
 * overridden brush properties.
 */
using System.Windows;
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 鈴聲操作塊
    /// </summary>
    public sealed class BeepOperator : AbstractBlock
    {
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;

        static BeepOperator()
        {
            // Makes WPF look up the default style keyed by this exact type instead of inheriting
            // the base block's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BeepOperator), new FrameworkPropertyMetadata(typeof(BeepOperator)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public BeepOperator()
        {
            // 新增連接點
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));

            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }
    }
}
