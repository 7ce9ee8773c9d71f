/*
 * Defines a single-line action block, 300 wide and 40 high, with a top and a bottom connector at X
 * 20. Its fill and text brushes are static, shared by all instances, and built in the static
 * constructor.
 */
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 開啟瀏覽器操作塊
    /// </summary>
    public sealed class WebBrowserOperator : AbstractBlock
    {
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;

        static WebBrowserOperator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WebBrowserOperator), new FrameworkPropertyMetadata(typeof(WebBrowserOperator)));
            // A brush is frozen only when CanFreeze allows it. Freezing makes it immutable and
            // usable from any thread, so one object can be shared by every block without any block
            // changing it.
            var background = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            if (background.CanFreeze)
            {
                background.Freeze();
            }
            backgroundBrush = background;
            var foreground = new SolidColorBrush(Colors.White);
            if (foreground.CanFreeze)
            {
                foreground.Freeze();
            }
            foregroundBrush = foreground;
        }

        public WebBrowserOperator()
        {
            // 新增連接點
            AddConnector(new Models.Connector(Models.ConnectAreaId.Top, false, new System.Windows.Point(20, 0)));
            AddConnector(new Models.Connector(Models.ConnectAreaId.Bottom, true, new System.Windows.Point(20, 40)));

            // 預設大小
            Width = 300;
            Height = 40;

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
