/*
 * A base for condition-style script blocks. Each one owns a condition, a list of statements and an
 * IfDo frame, and is drawn as a block with Top, Bottom and Parameter connectors. The node's
 * children are fixed by slot: child 0 is the IfDo frame, placed to the block's left; child 1 is
 * the condition, placed inside the block; child 2 holds the statements, stacked below it.
 * UpdateLayout lays out the condition, then the frame, then the statements and the else hook,
 * adding up a running height that finally becomes the frame's height. The block must already be in
 * RootNode's tree, because layout and BottomConnectedBlock look up its own node there.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public abstract class AbstractLogicalBlock : AbstractBlock
    {
        public static readonly DependencyProperty CanvasWidthProperty =
            DependencyProperty.Register("CanvasWidth", typeof(int), typeof(AbstractLogicalBlock), new PropertyMetadata(null));

        /// <summary>
        /// These parameter point properties have no CLR wrappers in this class, and Dispose clears
        /// any bindings set on them.
        /// </summary>
        public static readonly DependencyProperty LeftParameterPointProperty =
            DependencyProperty.Register("LeftParamPoint", typeof(Point?), typeof(AbstractLogicalBlock),
            new PropertyMetadata(null));

        public static readonly DependencyProperty OperatorNamesProperty =
            DependencyProperty.Register("OperatorNames", typeof(IEnumerable), typeof(AbstractLogicalBlock),
            new PropertyMetadata(null));

        public static readonly DependencyProperty RightParameterPointProperty =
            DependencyProperty.Register("RightParamPoint", typeof(Point?), typeof(AbstractLogicalBlock),
            new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedOperatorNameProperty =
            DependencyProperty.Register("SelectedOperatorName", typeof(object), typeof(AbstractLogicalBlock),
            new PropertyMetadata(null));

        private static readonly Brush backgroundBrush;
        private static readonly int baseWidth;
        private static readonly Brush foregroundBrush;

        /// <summary>
        /// The brushes are created and frozen once and shared by every instance. The style key
        /// override makes WPF look up a default style keyed by this type.
        /// </summary>
        static AbstractLogicalBlock()
        {
            // This is the width before LayoutCondition widens the block to fit its condition.
            baseWidth = 120;
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AbstractLogicalBlock), new FrameworkPropertyMetadata(typeof(AbstractLogicalBlock)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(153, 136, 240));
            foregroundBrush = new SolidColorBrush(Colors.White);
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public AbstractLogicalBlock()
        {
            // Top is the minus side and Bottom the plus side, so statements can chain. Bottom
            // starts at y 40 and UpdateConnectorArea moves it to the current height. Parameter
            // accepts only blocks that pass BlockValidator.ConditionOrVariable, which
            // Connector.InvalidBlock checks.
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(-20, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(20, 20), BlockValidator.ConditionOrVariable));
            Width = baseWidth;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        public int CanvasWidth
        {
            get { return (int)GetValue(CanvasWidthProperty); }
            set { SetValue(CanvasWidthProperty, value); }
        }

        public IEnumerable OperatorNames
        {
            get { return (IEnumerable)GetValue(OperatorNamesProperty); }
            set { SetValue(OperatorNamesProperty, value); }
        }

        public object SelectedOperatorName
        {
            get { return GetValue(SelectedOperatorNameProperty); }
            set { SetValue(SelectedOperatorNameProperty, value); }
        }

        /// <summary>
        /// Sealed, so every subclass keeps the shared logical-block colours.
        /// </summary>
        protected sealed override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        protected sealed override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        public override AbstractBlock BottomConnectedBlock
        {
            get
            {
                // Returns the next sibling of this block's node in its parent. For example, a
                // block at index 2 of 4 children gets child 3, and the last child gets null. The
                // node must exist and have a Parent.
                var currentNode = RootNode.FindNodeFromBlock(this);
                var index = currentNode.Parent.Children.IndexOf(currentNode);

                if (currentNode.Parent.Children.Count > index + 1)
                {
                    return currentNode.Parent.Children[index + 1].ToBlockNode().Block;
                }

                return null;
            }
        }

        internal override double CalcHeight(BlockNode node)
        {
            // When child 0 is an IfDo frame, its height is used; UpdateLayoutIfDoHeight sets that
            // height to the total of the statements. Otherwise the base height is used. The node
            // must have a first child.
            return ((node.Children[0].ToBlockNode())?.Block as IfDo)?.Height ?? base.CalcHeight(node);
        }

        internal override void ConnectChild(AbstractBlock target)
        {
            // Links target to the Parameter connector. Nothing happens if target is null or has no
            // source connector that matches.
            var targetConnector = GetSourceConnector(target);
            if (target != null && targetConnector != null)
            {
                var connector = FindConnector(ConnectAreaId.Parameter);
                AssignConnectedBlocks(targetConnector, target, connector);
            }
        }

        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            // The child placeholder is always slot 1, the same slot LayoutCondition reads the
            // condition from.
            return 1;
        }

        internal override void UpdateConnectorArea()
        {
            // Keeps the Bottom connector on the bottom edge after the height changes. For example,
            // a height of 50 puts it at (20, 50).
            FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(20, Height));
        }

        /// <summary>
        /// The order matters: LayoutCondition sets Width and Height, LayoutIfDo copies Height into
        /// IfSize, and LayoutStatements starts stacking at Top + Height.
        /// </summary>
        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            LayoutCondition(node);
            LayoutIfDo(node);

            // These values pass by ref through the statements and the else hook, so an else part
            // carries on from where the last statement ended.
            var top = 0.0;
            var left = 0.0;
            var ifDoHeight = 0.0;

            var ifNode = RootNode.FindNodeFromBlock(this);
            LayoutStatements(node, ifNode, ref top, ref left, ref ifDoHeight);
            LayoutElseStatement(node, ifNode, ref top, ref left, ref ifDoHeight);
            UpdateLayoutIfDoHeight(node, ifNode, ref ifDoHeight);
        }

        protected void ConnectChildren(BlockNode target)
        {
            // Depth-first. Before each child block is connected, the parent is laid out again, and
            // then the child's own subtree is connected.
            foreach (var childNode in target.Children.OfType<BlockNode>().Where(x => x.Block != null))
            {
                target.Block.UpdateLayout(target);
                target.Block.ConnectChild(childNode.Block);
                ConnectChildren(childNode);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BindingOperations.ClearBinding(this, LeftParameterPointProperty);
                BindingOperations.ClearBinding(this, RightParameterPointProperty);
            }
            base.Dispose(disposing);
        }

        protected virtual void LayoutCondition(BlockNode node)
        {
            // Needs a condition in slot 1; with fewer children, the size and position stay as they
            // are.
            if (node.Children.Count < 2) return;

            var nodeCondition = node.Children[1].ToBlockNode();
            if (nodeCondition.Block != null)
            {
                // The block grows around its condition. For example, a condition 80 wide and 30
                // high gives Width 120 and Height 40, with the condition set 25 right of and 3
                // below this block's corner.
                Width = 40 + nodeCondition.Block.CalcWidth(nodeCondition);
                Height = 10 + nodeCondition.Block.CalcHeight(nodeCondition);

                nodeCondition.Block.Left = Left + 25;
                nodeCondition.Block.Top = Top + 3;
                CanvasWidth = (int)nodeCondition.Block.CalcWidth(nodeCondition);
                // The two Parameter connectors point at each other, so both report IsConnected.
                // Connector.Connectable refuses side connectors that are already connected.
                nodeCondition.Block.FindConnector(ConnectAreaId.Parameter).ConnectedBlock = this;
                FindConnector(ConnectAreaId.Parameter).ConnectedBlock = nodeCondition.Block;
                ConnectChildren(nodeCondition);
            }
        }

        /// <summary>
        /// An empty hook; subclasses may lay out an else part from the running top, left and
        /// ifDoHeight.
        /// </summary>
        protected virtual void LayoutElseStatement(BlockNode node, BlockNode ifNode, ref double top, ref double left, ref double ifDoHeight)
        {
        }

        protected virtual void LayoutIfDo(BlockNode node)
        {
            if (node.Children.Count < 1) return;

            var nodeIfDo = node.Children[0].ToBlockNode();
            var ifDo = nodeIfDo?.Block as IfDo;
            if (ifDo != null)
            {
                // Puts the frame's right edge on this block's left edge. For example, with Left at
                // 100 and a frame 30 wide, the frame's Left is 70.
                ifDo.Left = Left - ifDo.CalcWidth(nodeIfDo);
                ifDo.Top = Top;
                ifDo.IfSize = Height;
            }
        }

        protected virtual void LayoutStatements(BlockNode node, BlockNode ifNode, ref double top, ref double left, ref double ifDoHeight)
        {
            // Statements live in slot 3 (index 2); without it, the running values stay at 0.
            if (ifNode.Children.Count < 3) return;

            // Stacking starts just below this block. The frame height starts at 50 plus the block
            // height, so 90 for a 40-high block.
            top = ifNode.Block.Top + ifNode.Block.Height;
            left = ifNode.Block.Left;
            ifDoHeight = 50d + ifNode.Block.Height;

            var statementsNode = ifNode.Children[2].ToBlockNode();
            AbstractBlock previousBlock = ifNode.Block;
            LayoutStatementsCore(statementsNode, previousBlock, ref top, left, ref ifDoHeight);
        }

        /// <summary>
        /// Chains each statement's Top connector to the previous block's Bottom connector and moves
        /// the statement to the running top and left. A child with no block, or no Top connector,
        /// is skipped. If the previous block has no Bottom connector, the Top link is set but the
        /// child is not placed.
        /// </summary>
        protected void LayoutStatementsCore(BlockNode ifNode, AbstractBlock previousBlock, ref double top, double left,
            ref double ifDoHeight)
        {
            foreach (var node in ifNode.Children)
            {
                var itemNode = node.ToBlockNode();
                var block = itemNode.Block;
                if (block == null)
                {
                    continue;
                }

                var innerTopConnector = block.FindConnector(ConnectAreaId.Top);
                if (innerTopConnector == null)
                {
                    continue;
                }

                innerTopConnector.ConnectedBlock = previousBlock;

                var innerBottomConnector = previousBlock.FindConnector(ConnectAreaId.Bottom);
                if (innerBottomConnector == null)
                {
                    continue;
                }

                innerBottomConnector.ConnectedBlock = block;
                block.Top = top;
                block.Left = left;

                if (block is AbstractLogicalBlock)
                {
                    // A nested logical block is shifted 40 right and laid out recursively. Top
                    // advances by (full height minus Height) here and by Height below, so by the
                    // full height in total. For example, with CalcHeight 150 and Height 40, top
                    // moves 110 and then 40.
                    block.Left += 40;
                    block.UpdateLayout(itemNode);
                    var height = block.CalcHeight(itemNode);
                    top = top + (height - block.Height);
                    ifDoHeight = ifDoHeight + height;
                }
                else
                {
                    // Other statements connect their own subtrees, and their height is added to
                    // the frame total as a truncated integer.
                    ConnectChildren(itemNode);
                    ifDoHeight = ifDoHeight + (int)block.Height;
                }

                top = top + block.Height;
                // The next statement links below this one.
                previousBlock = block;
            }
        }

        protected virtual void UpdateLayoutIfDoHeight(BlockNode node, BlockNode ifNode, ref double ifDoHeight)
        {
            if (ifNode.Children.Count < 1) return;

            // Writes the total into the block in slot 0, which CalcHeight then reads back when
            // that block is an IfDo.
            ifNode.Children[0].ToBlockNode().Block.Height = ifDoHeight;
        }
    }
}
