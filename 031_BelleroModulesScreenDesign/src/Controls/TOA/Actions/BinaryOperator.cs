/*
 * Draws a two-operand expression block whose size follows its operands. The left operand is child
 * 0 of the block's BlockNode and the right operand is child 1. UpdateLayout measures both children
 * through CalcWidth and CalcHeight, places them, and stores their widths in the bindable width
 * properties. GetWidth, GetHeight and GetRhsParamPositionX recompute the same figures from the
 * node, so CalcWidth, CalcHeight and UpdateConnectorArea agree with the laid-out block.
 * ConnectChild tries the left slot before the right one, and the static brushes are shared by
 * every instance.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// Represents a binary block.
    /// </summary>
    public class BinaryOperator : AbstractBlock
    {
        /// <summary>
        /// Bindable width of the left operand slot; UpdateLayout writes the measured width of child
        /// LhsParamId here, or DefaultParameterWidth when that child has no block.
        /// </summary>
        public static readonly DependencyProperty LhsParameterWidthProperty = DependencyProperty.Register(
            "LhsParameterWidth",
            typeof(double),
            typeof(BinaryOperator),
            new PropertyMetadata(DefaultParameterWidth));

        /// <summary>
        /// Bindable width of the right operand slot, filled by UpdateLayout the same way from child
        /// RhsParamId.
        /// </summary>
        public static readonly DependencyProperty RhsParameterWidthProperty = DependencyProperty.Register(
            "RhsParameterWidth",
            typeof(double),
            typeof(BinaryOperator),
            new PropertyMetadata(DefaultParameterWidth));

        /// <summary>
        /// Not read by this class; Dispose clears its binding along with the two width properties.
        /// </summary>
        public static readonly DependencyProperty SelectedOperatorTypeProperty = DependencyProperty.Register(
            "SelectedOperatorType",
            typeof(string),
            typeof(BinaryOperator),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Offsets from the block's Left: the left operand starts 15 in, and 165 is where the right
        /// operand starts when the left slot is exactly DefaultParameterWidth wide.
        /// </summary>
        protected const double LeftConnectPoint = 15;
        protected const double RightConnectPoint = 165;
        /// <summary>
        /// Width of the block when both slots are at default size; GetWidth removes the two default
        /// slots from it and adds the actual operand widths.
        /// </summary>
        protected static readonly int BaseWidth = 235;
        /// <summary>
        /// Static and not readonly, so any change to it shifts the layout of every BinaryOperator
        /// at once.
        /// </summary>
        protected static double DefaultParameterWidth = 50;

        private static readonly Brush backgroundBrush;

        private static readonly Brush foregroundBrush;
        /// <summary>
        /// Indices into BlockNode.Children: 0 holds the left operand and 1 the right operand.
        /// </summary>
        private static readonly int LhsParamId = 0;
        private static readonly int RhsParamId = 1;

        /// <summary>
        /// Initializes static members of the <see cref="BinaryOperator"/> class.
        /// </summary>
        static BinaryOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BinaryOperator),
                new FrameworkPropertyMetadata(typeof(BinaryOperator)));

            backgroundBrush = new SolidColorBrush(Color.FromRgb(73, 164, 244));

            foregroundBrush = new SolidColorBrush(Colors.White);

            // Both brushes are handed to FreezeHelper because every instance shares them through
            // these static fields.
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        /// <summary>
        /// Gets or sets LHS parameter width.
        /// </summary>
        public double LhsParameterWidth
        {
            get { return (double)GetValue(LhsParameterWidthProperty); }
            set { SetValue(LhsParameterWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets RHS parameter width.
        /// </summary>
        public double RhsParameterWidth
        {
            get { return (double)GetValue(RhsParameterWidthProperty); }
            set { SetValue(RhsParameterWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets selected operator type.
        /// </summary>
        public string SelectedOperatorType
        {
            get { return (string)GetValue(SelectedOperatorTypeProperty); }
            set { SetValue(SelectedOperatorTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets background brush.
        /// </summary>
        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        /// <summary>
        /// Gets or sets foreground brush.
        /// </summary>
        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        /// <summary>
        /// Calculate height.
        /// </summary>
        /// <param name="node"><see cref="BlockNode"/>.</param>
        /// <returns>Calculated height.</returns>
        internal override double CalcHeight(BlockNode node)
        {
            // The height depends on the operands, so it is derived from the node rather than a
            // fixed value; see GetHeight.
            return GetHeight(node);
        }

        /// <summary>
        /// Calculate width.
        /// </summary>
        /// <param name="node"><see cref="BlockNode"/>.</param>
        /// <returns>Calculated width.</returns>
        internal override double CalcWidth(BlockNode node)
        {
            return GetWidth(node);
        }

        /// <summary>
        /// Connect child.
        /// </summary>
        /// <param name="target">Target.</param>
        internal override void ConnectChild(AbstractBlock target)
        {
            // Which is the source connect object?
            Connector sourceConnector = GetSourceConnector(target);
            // The left slot (AfterConnector) is tried first. The RightParameter slot is tried only
            // when AssignConnectedBlocks reports failure for the left slot.
            if (target != null && sourceConnector != null)
            {
                Connector parameterConnector = FindConnector(ConnectAreaId.AfterConnector);
                if (parameterConnector != null)
                {
                    // Attach target to left
                    if (!AssignConnectedBlocks(sourceConnector, target, parameterConnector))
                    {
                        // Attach to right if left does not connect
                        parameterConnector = FindConnector(ConnectAreaId.RightParameter);
                        if (parameterConnector != null)
                        {
                            AssignConnectedBlocks(sourceConnector, target, parameterConnector);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get index of child place holder.
        /// </summary>
        /// <param name="areaId">Connect area id.</param>
        /// <returns>Index number.</returns>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            int idx = -1;
            // AfterConnector maps to the left operand, and every other area, RightParameter
            // included, maps to the right operand, so -1 is never returned.
            if (areaId == ConnectAreaId.AfterConnector)
            {
                idx = LhsParamId;
            }
            else
            {
                idx = RhsParamId;
            }
            return idx;
        }

        /// <summary>
        /// Update position.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            // The right slot connector moves with the left operand's width. No offset is passed,
            // so x is relative to the block, and y is always 20.
            var node = BlockNodeExtensions.FindNodeFromBlock(RootNode, this);
            double x = GetRhsParamPositionX(node);
            FindConnector(ConnectAreaId.RightParameter).UpdatePosition(new Point(x, 20));
        }

        /// <summary>
        /// Update Layout.
        /// </summary>
        /// <param name="node"><see cref="BlockNode"/>.</param>
        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            // Both operand entries are indexed directly below, so with fewer than two children the
            // sizes and positions keep their previous values.
            if (node.Children.Count < 2)
            {
                return;
            }

            // Reset first, so that an operand entry without a block falls back to the default slot
            // width.
            LhsParameterWidth = DefaultParameterWidth;
            RhsParameterWidth = DefaultParameterWidth;

            // --------------
            // Update LHS
            // --------------
            BlockNode lhsNode = BlockNodeExtensions.ToBlockNode(node.Children[LhsParamId]);
            if (lhsNode.Block != null)
            {
                LhsParameterWidth = lhsNode.Block.CalcWidth(lhsNode);
                lhsNode.Block.Top = Top + 4;
                lhsNode.Block.Left = Left + LeftConnectPoint;
            }

            // --------------
            // Update RHS
            // --------------
            BlockNode rhsNode = BlockNodeExtensions.ToBlockNode(node.Children[RhsParamId]);
            if (rhsNode.Block != null)
            {
                RhsParameterWidth = rhsNode.Block.CalcWidth(rhsNode);
                rhsNode.Block.Top = Top + 5;
                // The right operand follows the left one. With Left 100 and a left operand 80
                // wide, the position is 100 + 165 + (80 - 50) = 295.
                rhsNode.Block.Left = GetRhsParamPositionX(node, Left);
            }
            // The block's own size is set last, from the same child measurements used above.
            Width = GetWidth(node);
            Height = GetHeight(node);
        }

        /// <summary>
        /// Dispose resource.
        /// </summary>
        /// <param name="disposing">Is dispose resource.</param>
        protected override void Dispose(bool disposing)
        {
            // Bindings are cleared only on explicit disposal, and before the base class releases
            // its own resources.
            if (disposing)
            {
                BindingOperations.ClearBinding(this, LhsParameterWidthProperty);
                BindingOperations.ClearBinding(this, RhsParameterWidthProperty);
                BindingOperations.ClearBinding(this, SelectedOperatorTypeProperty);
            }
            base.Dispose(disposing);
        }

        private double GetHeight(BlockNode node = null)
        {
            // Starts from the current Height, which is returned unchanged when node is null or
            // neither operand has a block. Each operand adds 10 and the larger result wins:
            // heights 40 and 60 give 70.
            double height = Height;
            if (node != null)
            {
                BlockNode child = BlockNodeExtensions.ToBlockNode(node.Children[LhsParamId]);
                if (child.Block != null)
                {
                    height = child.Block.CalcHeight(child) + 10;
                }

                child = BlockNodeExtensions.ToBlockNode(node.Children[RhsParamId]);
                if (child.Block != null)
                {
                    var rhsHeight = child.Block.CalcHeight(child) + 10;
                    height = height < rhsHeight ? rhsHeight : height;
                }
            }

            return height;
        }

        private double GetRhsParamPositionX(BlockNode node, double offset = 0)
        {
            // Without a left operand block the result is RightConnectPoint plus offset. Otherwise
            // it shifts by the left operand's width minus the default, so a 30-wide operand moves
            // it 20 to the left.
            double x = RightConnectPoint + offset;
            if (node != null)
            {
                BlockNode child = BlockNodeExtensions.ToBlockNode(node.Children[LhsParamId]);
                x += child.Block != null ? child.Block.CalcWidth(child) - DefaultParameterWidth : 0;
            }
            return x;
        }

        private double GetWidth(BlockNode node)
        {
            // The frame alone is 235 - 2 * 50 = 135. With operands 80 and 60 wide the result is
            // 275; with neither present it is 235.
            double width = BaseWidth - 2 * DefaultParameterWidth;
            double lhsWidth = DefaultParameterWidth;
            double rhsWidth = DefaultParameterWidth;

            if (node != null)
            {
                BlockNode child = BlockNodeExtensions.ToBlockNode(node.Children[LhsParamId]);
                if (child.Block != null)
                {
                    lhsWidth = child.Block.CalcWidth(child);
                }

                child = BlockNodeExtensions.ToBlockNode(node.Children[RhsParamId]);
                if (child.Block != null)
                {
                    rhsWidth = child.Block.CalcWidth(child);
                }
            }

            return width + lhsWidth + rhsWidth;
        }
    }
}
