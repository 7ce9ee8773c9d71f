/*
 * Defines a block with top and bottom sequence connectors and one Parameter connector on its right
 * edge. That connector holds a single child in slot 0. UpdateLayout resets the block to 130 by 40
 * and docks the child against the right edge. It then either stretches the child to 40 units high
 * or grows the block to the child's height. UpdateConnectorArea moves the Bottom and Parameter
 * connectors to match the current size.
 */
using System.Windows;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 言語変更オペレータ
    /// </summary>
    public sealed class LanguageChangeOperator : AbstractBlock
    {
        /// <summary>
        /// Width the block returns to at every layout pass, before the child is considered.
        /// </summary>
        private const int baseWidth = 130;
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;

        static LanguageChangeOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LanguageChangeOperator), new FrameworkPropertyMetadata(typeof(LanguageChangeOperator)));

            var background = new SolidColorBrush(Color.FromRgb(0xc1, 0x9f, 0x03));
            if (background.CanFreeze)
            {
                background.Freeze();
            }
            backgroundBrush = background;

            var fg = new SolidColorBrush(Colors.White);
            if (fg.CanFreeze)
            {
                fg.Freeze();
            }
            foregroundBrush = fg;
        }

        public LanguageChangeOperator()
        {
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            this.AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(130, 20)));

            this.Width = 130;
            this.Height = 40;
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

        /// <summary>
        /// The target is attached only when a source connector exists for it, and it always goes to
        /// the Parameter connector.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            var sourceConnector = this.GetSourceConnector(target);
            if (target == null || sourceConnector == null)
            {
                return;
            }

            var destinationConnector = this.FindConnector(ConnectAreaId.Parameter);
            if (destinationConnector == null)
            {
                return;
            }

            this.AssignConnectedBlocks(sourceConnector, target, destinationConnector);
        }

        /// <summary>
        /// Only one child slot exists, so every area id maps to index 0.
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            return 0;
        }

        /// <summary>
        /// Positions are computed from the current Width and Height, so they reflect whatever size
        /// the block has when this is called.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            this.FindConnector(ConnectAreaId.Bottom)?.UpdatePosition(new Point(20, this.Height));
            this.FindConnector(ConnectAreaId.Parameter)?.UpdatePosition(new Point(this.Width, 20));
        }

        /// <summary>
        /// With no child slots the size is left untouched. Otherwise the block resets to 130 by 40
        /// first. Example: a child 30 high is stretched to 40 and the block stays 40; a child 60
        /// high makes the block 60.
        /// </summary>
        internal override void UpdateLayout(BlockNode node)
        {
            if (node.Children.Count < 1)
            {
                return;
            }

            var childNode = node.Children[0].ToBlockNode();
            this.Width = baseWidth;
            this.Height = 40;
            // An empty slot leaves the block at its base 130 by 40 size.
            if(childNode == null || childNode.Block == null)
            {
                return;
            }

            // The child is docked against the right edge, where the Parameter connector sits.
            childNode.Block.Left = this.Left + this.Width;
            childNode.Block.Top = this.Top;

            if (this.Height > childNode.Block.CalcHeight(childNode))
            {
                childNode.Block.Height = this.Height;
                return;
            }

            this.Height = childNode.Block.CalcHeight(childNode);
        }
    }
}
