/*
 * A trigger block 230 wide and 40 high with a Parameter connector at x 114 that accepts only
 * blocks passing BlockValidator.OnlyVariableVariableValidator. ConnectChild ties a target to that
 * connector. UpdateLayout places the second child of this block's node at x 114 and widens and
 * heightens the block around it, publishing the child's width as LhsParameterWidth.
 */
using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class VariableUserInputChangeTrigger : AbstractTriggerBlock
    {
        public static readonly DependencyProperty LhsParameterWidthProperty = DependencyProperty.Register("LhsParameterWidth", typeof(double), typeof(VariableUserInputChangeTrigger), new PropertyMetadata(defaultLhs));

        /// <summary>
        /// The x offset for both the Parameter connector and an attached child. UpdateConnectorArea
        /// never moves that connector, so it stays at (114, 20).
        /// </summary>
        private const double connectPoint = 114;

        private const double defaultLhs = 50;

        /// <summary>
        /// The width restored on each layout pass. When a child is attached, the width becomes 150
        /// plus the child's width instead.
        /// </summary>
        private static double baseWidth = 230;

        static VariableUserInputChangeTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(VariableUserInputChangeTrigger), new FrameworkPropertyMetadata(typeof(VariableUserInputChangeTrigger)));
        }

        public VariableUserInputChangeTrigger()
        {
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 40.0)));
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(connectPoint, 20.0), BlockValidator.OnlyVariableVariableValidator));
            Width = baseWidth;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        public double LhsParameterWidth
        {
            get { return (double)GetValue(LhsParameterWidthProperty); }
            set { SetValue(LhsParameterWidthProperty, value); }
        }

        internal override void ConnectChild(AbstractBlock target)
        {
            // Does nothing unless the target is non-null, a source connector is found for it, and
            // this block has a Parameter connector.
            Connector lhs = GetSourceConnector(target);

            if (target != null && lhs != null)
            {
                Connector connector = FindConnector(ConnectAreaId.Parameter);

                if (connector != null)
                {
                    AssignConnectedBlocks(lhs, target, connector);
                }
            }
        }

        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            // Returns 1 for every area, matching the child slot UpdateLayout reads.
            return 1;
        }

        internal override void UpdateConnectorArea()
        {
            FindConnector(ConnectAreaId.Bottom)?.UpdatePosition(new Point(20.0, Height));
        }

        internal override void UpdateLayout(BlockNode node)
        {
            // Fewer than two children means there is no slot 1, so the size, LhsParameterWidth and
            // base layout are skipped.
            if (node.Children.Count < 2)
            {
                return;
            }

            BlockNode child = node.Children[1].ToBlockNode();

            Width = baseWidth;
            Height = 40;
            LhsParameterWidth = defaultLhs;

            if (child != null && child.Block != null)
            {
                // For example, a child 60 wide and 30 high makes this block 210 by 40, with the
                // child at (Left + 114, Top + 5) and LhsParameterWidth set to 60.
                Width = 150 + child.Block.CalcWidth(child);
                Height = 10 + child.Block.CalcHeight(child);
                child.Block.Left = Left + connectPoint;
                child.Block.Top = Top + 5;
                LhsParameterWidth = (int)child.Block.CalcWidth(child);
            }

            base.UpdateLayout(node);
        }
    }
}
