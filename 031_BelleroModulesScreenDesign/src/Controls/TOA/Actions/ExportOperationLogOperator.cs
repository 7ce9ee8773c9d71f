/*
 * Defines a simple action block with one connector on its top edge and one on its bottom edge,
 * both 20 units in from the left. It has no child slots. Its two brushes are static, handed to
 * FreezeHelper once in the static constructor, and shared by every instance.
 */
using System.Windows;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 操作ログファイルの出力オペレータ
    /// </summary>
    public sealed class ExportOperationLogOperator : AbstractBlock
    {
        private static readonly Brush backgroundBrush = new SolidColorBrush(Color.FromRgb(0xc1, 0x9f, 0x03));

        private static readonly Brush foregroundBrush = new SolidColorBrush(Colors.White);

        static ExportOperationLogOperator()
        {
            // Without this override the control keeps the base class's default style key, so its
            // own theme style would not be picked up.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExportOperationLogOperator), new FrameworkPropertyMetadata(typeof(ExportOperationLogOperator)));
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public ExportOperationLogOperator()
        {
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            // Fill and Foreground are read through the overridden properties, which return the
            // shared static brushes.
            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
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
