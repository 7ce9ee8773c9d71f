/*
 * Defines a block with one parameter slot on its right edge, where the attached child sits
 * directly beside the block rather than inside it. UpdateLayout resets the block to its 130-wide
 * base size, places the child against the right edge and matches the two heights.
 * UpdateConnectorArea then keeps the Bottom and Parameter connectors on the current edges.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public sealed class DebugPrintOperator : AbstractBlock
    {
        private const int baseWidth = 130;
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;

        static DebugPrintOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DebugPrintOperator), new FrameworkPropertyMetadata(typeof(DebugPrintOperator)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);

            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public DebugPrintOperator()
        {
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(ConnectAreaWidth, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(ConnectAreaWidth, ConnectAreaHeight)));
            // The parameter slot has no validator and starts at the right edge, x 130.
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(baseWidth, 20)));

            Width = baseWidth;
            Height = ConnectAreaHeight;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        protected override Brush BackgroundBrush => backgroundBrush;

        protected override Brush ForegroundBrush => foregroundBrush;

        internal override void ConnectChild(AbstractBlock target)
        {
            var sourceConnector = GetSourceConnector(target);

            if (target != null && sourceConnector != null)
            {
                var parameterConnector = FindConnector(ConnectAreaId.Parameter);
                if (parameterConnector != null)
                {
                    AssignConnectedBlocks(sourceConnector, target, parameterConnector);
                }
            }
        }

        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            //DebugPrint has only one Parameter = index 0
            return 0;
        }

        internal override void UpdateConnectorArea()
        {
            // The null-conditional calls make this do nothing for a connector that is absent.
            FindConnector(ConnectAreaId.Bottom)?.UpdatePosition(new Point(ConnectAreaWidth, Height));
            // Parameter follows Width so it stays on the right edge.
            FindConnector(ConnectAreaId.Parameter)?.UpdatePosition(new Point(Width, 20));
        }

        internal override void UpdateLayout(BlockNode node)
        {
            // Without a child entry the previous size is kept.
            if (node.Children.Count < 1)
            {
                return;
            }

            var current = node.Children[0].ToBlockNode();
            this.Width = DebugPrintOperator.baseWidth;
            this.Height = ConnectAreaHeight;

            if (current != null && current.Block != null)
            {
                // The child's left edge meets this block's right edge, at Left + 130.
                current.Block.Left = Left + Width;
                current.Block.Top = Top;

                // Heights are matched in one direction each: if this block is 40 high and the
                // child computes 30, the child's Height is set to 40; if the child computes 60,
                // this block grows to 60.
                if (Height > current.Block.CalcHeight(current))
                {
                    current.Block.Height = Height;
                }
                else
                {
                    Height = current.Block.CalcHeight(current);
                }
            }
        }
    }
}
