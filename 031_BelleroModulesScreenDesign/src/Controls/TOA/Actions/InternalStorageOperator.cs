/*
 * Defines a fixed 240 by 40 action block with a top connector and a bottom connector and no child
 * slots. Both brushes are created in the static constructor, frozen when CanFreeze allows it, and
 * shared by every instance.
 */
using System.Windows;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 記憶操作（IA）オペレータ
    /// </summary>
    public sealed class InternalStorageOperator : AbstractBlock
    {
        private static readonly Brush backgroundBrush;

        private static readonly Brush foregroundBrush;

        static InternalStorageOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InternalStorageOperator), new FrameworkPropertyMetadata(typeof(InternalStorageOperator)));

            var br = new SolidColorBrush(Color.FromRgb(0xc1, 0x9f, 0x03));
            // CanFreeze is checked because Freeze throws on an object that cannot be frozen; a
            // frozen brush can be shared freely and never changes.
            if (br.CanFreeze)
            {
                br.Freeze();
            }
            backgroundBrush = br;

            var fg = new SolidColorBrush(Colors.White);
            if (fg.CanFreeze)
            {
                fg.Freeze();
            }
            foregroundBrush = fg;
        }

        public InternalStorageOperator()
        {
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            // Fill and Foreground come from the overridden properties, so all instances share the
            // same two brushes.
            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
            this.Width = 240;
            this.Height = 40;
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
