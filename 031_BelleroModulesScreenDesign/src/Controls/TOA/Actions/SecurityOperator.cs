/*
 * Declares a plain action block that carries only a top and a bottom connector at X 20, like the
 * beep block, and uses static brushes shared by every instance for its fill and text color.
 */
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 安全性設定操作塊
    /// </summary>
    public sealed class SecurityOperator : AbstractBlock
    {
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;

        /// <summary>
        /// The brushes are created once per type and passed to FreezeHelper, so each instance
        /// reuses the same two objects rather than allocating its own.
        /// </summary>
        static SecurityOperator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SecurityOperator), new FrameworkPropertyMetadata(typeof(SecurityOperator)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public SecurityOperator()
        {
            // 新增連接點
            AddConnector(new Models.Connector(Models.ConnectAreaId.Top, false, new System.Windows.Point(20, 0)));
            // The bottom connector sits at Y 40 and the top one at Y 0, with a different flag
            // value passed to the Connector constructor for each.
            AddConnector(new Models.Connector(Models.ConnectAreaId.Bottom, true, new System.Windows.Point(20, 40)));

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
