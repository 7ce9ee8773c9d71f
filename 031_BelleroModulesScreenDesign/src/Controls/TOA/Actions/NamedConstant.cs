/*
 * Defines a leaf block for a named constant, fixed at 80 by 40, with only a left Parameter
 * connector for plugging into a host and no child slots. CalcWidth and CalcHeight return those
 * constants whatever node is passed, so hosts lay it out at that size. The text shown comes from
 * the DisplayName dependency property, which defaults to an empty string.
 */
using System.Windows;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 記号的名称（名前付き定数）ブロック。
    /// </summary>
    public sealed class NamedConstant : AbstractBlock
    {
        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register("DisplayNameType", typeof(string), typeof(NamedConstant), new PropertyMetadata(string.Empty));

        private static readonly Brush backgroundBrush = new SolidColorBrush(Color.FromRgb(0x5b, 0x80, 0xa5));

        private static readonly Brush foregroundBrush = new SolidColorBrush(Colors.White);

        static NamedConstant()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NamedConstant), new FrameworkPropertyMetadata(typeof(NamedConstant)));
            // The brushes are passed to FreezeHelper before any instance is created, and every
            // instance shares them.
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public NamedConstant()
        {
            // The block's only connector sits at the left edge; it accepts no children.
            this.AddConnector(new Connector(ConnectAreaId.Parameter, true, new Point(0, 20)));
            this.Width = 80;
            this.Height = 40;
            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        /// <summary>
        /// Matches the height set in the constructor; the node argument is ignored.
        /// </summary>
        internal override double CalcHeight(BlockNode node)
        {
            return 40;
        }

        /// <summary>
        /// Matches the constructor width, so hosts see a constant 80 no matter what the node holds.
        /// </summary>
        internal override double CalcWidth(BlockNode node)
        {
            return 80;
        }
    }
}
