/*
 * Shows a tree of script blocks (a BlockNode tree bound through RootBlockNode) as absolutely
 * positioned children of a zoomable canvas. It lets the user drag blocks, snap them together by
 * their connectors, and drag out copies. Each new root is unpacked into canvas children with event
 * handlers and position bindings, laid out top to bottom, then the blocks outside the visible
 * scroll area are hidden and revealed later in small batches. When a move, copy or update
 * finishes, the panel restructures the tree, remembers the affected block's type and position, and
 * pushes the root back through its binding. When a root node is later assigned, that remembered
 * block is found again and focused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Screens;
using Bellero.Infrastructure.Interfaces.TOA;
using Bellero.Modules.ScreenDesign.Controls.TOA.Actions;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using Bellero.Modules.ScreenDesign.Controls.TOA.Triggers;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using static BRASANO.MiviTia.Helpers.DragDropExtensions;
using Bellero.Utilities;
using Panel = System.Windows.Controls.Panel;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Panels
{
    /// <summary>
    /// Canvas that owns every AbstractBlock of the current RootBlockNode tree. The tree (parents,
    /// children, connector links) is the model. Canvas children, Z-order and visibility are kept in
    /// step with it by the handlers below.
    /// </summary>
    public class ScriptBlockPanel : Canvas, INotifyPropertyChanged, ICommandSource, IDroppedPanel
    {
        /// <summary>
        /// Candidate connector pairing tested when a block is dropped: c1 belongs to the block
        /// being released and c2 to a stationary block.
        /// </summary>
        private class ConnectorListObj
        {
            public Connector c1 { get; set; }
            public Connector c2 { get; set; }

            public ConnectorListObj(Connector con1, Connector con2)
            {
                c1 = con1;
                c2 = con2;
            }
        }

        /// <summary>
        /// Command run when a block copy finishes. A RoutedCommand gets CommandParameter and this
        /// panel as target; any other ICommand gets a ClipboardData.
        /// </summary>
        public static readonly DependencyProperty CommandProperty
            = DependencyProperty.Register("Command", typeof(ICommand), typeof(ScriptBlockPanel)
                , new PropertyMetadata(null));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Returns a fresh object on every read, so no two reads are equal by reference.
        /// </summary>
        public object CommandParameter => new object();

        public IInputElement CommandTarget => this;

        /// <summary>
        /// Command run on a drag-and-drop onto the panel with a Tuple of the drop data and this
        /// panel's DataContext. OnDrop calls it without a null check.
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty
            = DependencyProperty.Register("DropCommand", typeof(ICommand), typeof(ScriptBlockPanel)
                , new PropertyMetadata(null));

        public ICommand DropCommand
        {
            get => (ICommand)GetValue(DropCommandProperty);
            set => SetValue(DropCommandProperty, value);
        }

        /// <summary>
        /// Assigning a new root rebuilds every canvas child through OnRootBlockNodeChanged.
        /// Invalidate pushes the current value back to the binding source.
        /// </summary>
        public static readonly DependencyProperty RootBlockNodeProperty
            = DependencyProperty.Register("RootBlockNode", typeof(BlockNode), typeof(ScriptBlockPanel)
                , new PropertyMetadata(OnRootBlockNodeChanged));

        /// <summary>
        /// Type and Left/Top of the last block that finished moving or asked for an update. A later
        /// root assignment uses it to find that block again by exact position, and then clears it.
        /// </summary>
        private KeyValuePair<Type, Point>? cachedBlockPoint;

        /// <summary>
        /// Blocks that follow the dragged block during a move. It is built lazily on the first
        /// Moving event and reset to null at start and finish.
        /// </summary>
        private IList<AbstractBlock> movingBlockList;
        /// <summary>
        /// True while the left button went down with Space held. Together with prevPos it only
        /// records the pointer position.
        /// </summary>
        private bool panning;
        private Point prevPos;
        /// <summary>
        /// Translucent outline shown during a copy drag. It is added at StartCopying, moved by
        /// Copying and removed at FinishCopying or at a finish-move.
        /// </summary>
        private Rectangle rect;

        public BlockNode RootBlockNode
        {
            get => (BlockNode)GetValue(RootBlockNodeProperty);
            set => SetValue(RootBlockNodeProperty, value);
        }

        public static readonly DependencyProperty SelectedItemProperty
            = DependencyProperty.Register("SelectedItem", typeof(object), typeof(ScriptBlockPanel)
                , new PropertyMetadata(OnSelectedItemChanged));

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public static readonly DependencyProperty SelectedPointProperty
            = DependencyProperty.Register("SelectedPoint", typeof(Point), typeof(ScriptBlockPanel)
                , new PropertyMetadata(OnSelectedPointChanged));

        public Point SelectedPoint
        {
            get => (Point)GetValue(SelectedPointProperty);
            set => SetValue(SelectedPointProperty, value);
        }

        /// <summary>
        /// Scale factor applied through LayoutTransform in OnRender, and used as the offset in
        /// Arrange. The default is 1.0.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty
            = DependencyProperty.Register("Zoom", typeof(double), typeof(ScriptBlockPanel)
                , new PropertyMetadata(1.0, OnZoomPropertyChanged));

        public double Zoom
        {
            get => (double)GetValue(ZoomProperty);
            set => SetValue(ZoomProperty, value);
        }

        /// <summary>
        /// Static, so at most one lazy reveal loop runs at a time across all panel instances. It is
        /// set by LazyRender and cleared in its finally block.
        /// </summary>
        private static bool delayDrawLockFlag;
        /// <summary>
        /// Static queue of hidden blocks waiting to be revealed, keyed by distance from the visible
        /// band, so the smallest key (nearest block) comes out first. Keys must be unique, which
        /// MakeLazyRenderNodes enforces.
        /// </summary>
        private static SortedDictionary<double, AbstractBlock> delayDrawNodes
            = new SortedDictionary<double, AbstractBlock>();

        /// <summary>
        /// A transparent background (instead of null) makes empty canvas areas hit-testable, so
        /// mouse and drop events fire there too.
        /// </summary>
        public ScriptBlockPanel()
        {
            MouseLeftButtonDown += OnScriptBlockPanelMouseLeftButtonDown;
            MouseLeftButtonUp += OnScriptBlockPanelMouseLeftButtonUp;
            MouseMove += OnScriptBlockPanelMouseMove;
            Drop += OnDrop;
            Background = Brushes.Transparent;
            triggerList = new List<BlockNode>();
        }

        /// <summary>
        /// Trigger blocks collected during LayoutBlockOneLine. LayoutTrigger lays them out again
        /// once the whole tree is placed.
        /// </summary>
        private IList<BlockNode> triggerList;

        /// <summary>
        /// True if either Ctrl key is currently down.
        /// </summary>
        private static bool IsCtrlKeyPressed
            => (Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) == KeyStates.Down ||
               (Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) == KeyStates.Down;

        /// <summary>
        /// True for a node that has a block and whose parent node has no block. Such a node is the
        /// head of a stack hung directly under a grouping node, and only then does
        /// DisconnectParamterBlock relayout it and shift the blocks below.
        /// </summary>
        private static bool IsLayoutTarget(BlockNode node)
            => node.Parent != null && ((BlockNode)node.Parent).Block == null && node.Block != null;

        /// <summary>
        /// True when one area is Bottom and the other Top, in either order. A match is a stacking
        /// join; anything else goes to ConnectParameterBlock.
        /// </summary>
        private static bool IsVerticalConnected(
            ConnectAreaId area1, ConnectAreaId area2)
        {
            return (area1 == ConnectAreaId.Bottom && area2 == ConnectAreaId.Top) ||
                   (area1 == ConnectAreaId.Top && area2 == ConnectAreaId.Bottom);
        }

        /// <summary>
        /// Rebuild sequence: clear old children, add the new blocks, reselect the cached block, lay
        /// out stacks, lay out triggers, then focus on the first assignment. IsLoading stays true
        /// from the start until the end of a full rebuild.
        /// </summary>
        private static void OnRootBlockNodeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AbstractToken.IsLoading = true;
            if (!(d is ScriptBlockPanel panel))
            {
                return;
            }
            // Old blocks are unsubscribed and disposed before the new tree is added. A null new
            // value therefore leaves an empty canvas.
            panel.CleanBlocks();
            if (!(e.NewValue is BlockNode rootNode))
            {
                return;
            }
            panel.PreparePanel(rootNode);
            //キャッシュされたブロックがあれば探してSelectしておく
            if (panel.cachedBlockPoint?.Key != null)
            {
                // Matching needs the same runtime type and exactly equal Left and Top, so a block
                // moved by layout after caching is not found.
                var cache = panel.cachedBlockPoint.Value;
                var target = rootNode.FlattenExceptNullBlock().FirstOrDefault(
                        x => cache.Key == x.Block.GetType() &&
                             cache.Value.X.Equals(x.Block.Left) &&
                             cache.Value.Y.Equals(x.Block.Top));
                if (target != null)
                {
                    // ApplyTemplate runs before Focus so the block's template is in place when it
                    // takes focus.
                    target.Block.ApplyTemplate();
                    target.Block.Focus();
                    panel.cachedBlockPoint = null;
                    //親ブロックの兄弟までZ-Orderを最前面に
                    foreach (var x in target.GetBlocksToMove())
                    {
                        Panel.SetZIndex(x, 1);
                    }
                }
            }
            // LayoutAllBlocks fills triggerList, so LayoutTrigger must come after it.
            panel.LayoutAllBlocks();
            panel.LayoutTrigger();
            // Only on the first root assignment is the block at SelectedPoint focused. Later
            // rebuilds rely on the cached block instead.
            if (e.OldValue == null)
            {
                panel.GetTargetBlock(panel.SelectedPoint)?.Block?.Focus();
            }
            AbstractToken.IsLoading = false;
        }

        /// <summary>
        /// Calls Arrange on the panel whenever it runs as a property-changed callback.
        /// </summary>
        private static void OnScrollPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ScriptBlockPanel panel))
            {
                return;
            }
            panel.Arrange();
        }

        /// <summary>
        /// Finds the first block in the whole tree whose DataContext equals the new SelectedItem,
        /// then marks it selected and focuses it. If no block matches, nothing happens.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ScriptBlockPanel panel))
            {
                return;
            }
            // Descendants walks every child node of the root, including nodes with a null Block,
            // which is why the Block access is null-conditional.
            var blockNode = panel.RootBlockNode?.Descendants(x => x.Children.OfType<BlockNode>())
                .FirstOrDefault(x => x.Block?.DataContext?.Equals(panel.SelectedItem) ?? false);
            if (blockNode?.Block == null)
            {
                return;
            }
            blockNode.Block.IsSelected = true;
            blockNode.Block.Focus();
        }

        /// <summary>
        /// Selects and focuses the block whose Left/Top lies within 0.5 of the new SelectedPoint,
        /// as found by GetTargetBlock.
        /// </summary>
        private static void OnSelectedPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ScriptBlockPanel panel))
            {
                return;
            }
            var blockNode = panel.GetTargetBlock(panel.SelectedPoint);
            if (blockNode?.Block == null)
            {
                return;
            }
            blockNode.Block.IsSelected = true;
            blockNode.Block.Focus();
        }

        /// <summary>
        /// Only requests a redraw; OnRender then applies the new Zoom to the LayoutTransform.
        /// </summary>
        private static void OnZoomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ScriptBlockPanel panel))
            {
                return;
            }
            panel.InvalidateVisual();
        }

        /// <summary>
        /// Measures each child with no limit and takes the largest right and bottom edges, then
        /// adds 50 on each axis. Example: one child at Left 100 with width 200 and Top 40 with
        /// height 60 gives a desired size of 350 by 150, which lets an enclosing scroll area scroll
        /// past the last block.
        /// </summary>
        [CoverageExclude]
        protected override Size MeasureOverride(Size constraint)
        {
            var newConstraint = new Size(Double.PositiveInfinity, Double.PositiveInfinity);
            double y = 0.0;
            double x = 0.0;
            foreach (UIElement element in InternalChildren)
            {
                if (element == null)
                {
                    continue;
                }
                element.Measure(newConstraint);
                double left = Canvas.GetLeft(element) + element.DesiredSize.Width;
                double top = Canvas.GetTop(element) + element.DesiredSize.Height;
                x = x < left ? left : x;
                y = y < top ? top : y;
            }
            const double adjustment = 50.0;
            var desiredSize = new Size
            {
                Height = y + adjustment,
                Width = x + adjustment
            };
            return desiredSize;
        }

        /// <summary>
        /// The first render creates the ScaleTransform and returns. Later renders only update its
        /// two scale values, so Zoom changes reuse the same transform.
        /// </summary>
        [CoverageExclude]
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            var scaleTransform = LayoutTransform as ScaleTransform;
            if (scaleTransform == null)
            {
                scaleTransform = new ScaleTransform(Zoom, Zoom);
                LayoutTransform = scaleTransform;
                return;
            }
            scaleTransform.ScaleX = Zoom;
            scaleTransform.ScaleY = Zoom;
        }

        /// <summary>
        /// Called after a drop with the dropped block's expected top-left. If a block sits there
        /// (within 0.5), the finish-move logic runs for it so it snaps to neighbours; otherwise the
        /// root is just pushed back through its binding.
        /// </summary>
        public void DroppedProcess(Point point)
        {
            var target = GetTargetBlock(point);
            if (target != null)
            {
                OnBlockFinishMoving(target.Block, null);
                return;
            }
            Invalidate();
        }

        /// <summary>
        /// Gives a block's bottom connector in panel coordinates. For an AbstractLogicalBlock with
        /// at least two child nodes, it uses the bottom connector of the first child's block (when
        /// that exists) at the child's position instead of the block's own connector.
        /// </summary>
        private static Connector GetBottomConnector(
            BlockNode rootNode, AbstractBlock block, Connector defaultConnector)
        {
            var target = rootNode?.FlattenExceptNullBlock()?.FirstOrDefault(x => x.Block == block);

            if (!(block is AbstractLogicalBlock) ||
                (target?.Children?.Count ?? 0) < 2)
            {
                return Connector.Offset(defaultConnector, block.Left, block.Top);
            }

            // Children[0] is the first nested node. Its Bottom connector is where the next
            // statement below the logical block attaches.
            var childBlock = target?.Children?[0]?.ToBlockNode()?.Block;
            var childBlockConnector = childBlock?.Connectors?.FirstOrDefault(
                x => x.AreaId == ConnectAreaId.Bottom);

            return childBlockConnector == null
                ? Connector.Offset(defaultConnector, block.Left, block.Top)
                : Connector.Offset(childBlockConnector, childBlock.Left, childBlock.Top);
        }

        /// <summary>
        /// Returns true when a matched connector pair must be ignored. The cases are: the moving
        /// block's bottom would join an already occupied connector; the stationary connector
        /// already holds a trigger; a Bottom connector of a block nested under an OperationResult;
        /// or a ParameterBottom join while the moving block's own Bottom is already connected (or
        /// it has no Bottom connector).
        /// </summary>
        private static bool GetContinueCondition(ConnectorListObj list, AbstractBlock block, BlockNode dst)
        {
            if (list.c2.ConnectedBlock != null &&
                list.c1.AreaId == ConnectAreaId.Bottom)
            {
                return true;
            }
            if (list.c2.ConnectedBlock?.IsTrigger ?? false)
            {
                return true;
            }
            if (list.c2.AreaId == ConnectAreaId.Bottom &&
                dst?.Parent?.ToBlockNode()?.Block is OperationResult )
            {
                return true;
            }
            if (list.c2.AreaId == ConnectAreaId.ParameterBottom &&
                (block?.Connectors?.FirstOrDefault(
                     x => x.AreaId == ConnectAreaId.Bottom)?.IsConnected ?? true))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows bottom links down the chain and returns the last connector that has no block
        /// attached. Example: A's bottom holds B, B's bottom holds C, and C's bottom is empty, so
        /// C's bottom connector at C's position is returned. A dropped stack therefore offers its
        /// lowest free bottom for snapping.
        /// </summary>
        private static Connector GetLastBottomConnector(Connector connector, BlockNode rootNode)
        {
            if (connector?.ConnectedBlock == null)
            {
                return connector;
            }
            var nextBottomConector
                = connector.ConnectedBlock.Connectors.FirstOrDefault(
                   x => x.AreaId == ConnectAreaId.Bottom);
            return GetLastBottomConnector(
                GetBottomConnector(rootNode, connector.ConnectedBlock, nextBottomConector), rootNode);
        }

        /// <summary>
        /// Moves the released block back to Top 5 and shifts everything under the same parent node
        /// by the same amount. Example: Top -20 gives diffy 25, so every block in that group moves
        /// down 25 and the released block ends at 5.
        /// </summary>
        private void BlockPositionForceToZero(AbstractBlock block)
        {
            var target = RootBlockNode.Flatten()
                ?.FirstOrDefault(x => x.Block == block);
            double diffy = 0 - block.Top + 5;

            // Takes the parent node and all its descendants that carry a block. If the block is
            // not in the tree, the list is empty and nothing moves.
            var blockList = target?.Parent
                                ?.DescendantsAndSelf(x => x.Children)
                                ?.Where(x => x.ToBlockNode().Block != null)
                                ?.OfType<BlockNode>()
                            ?? new List<BlockNode>();
            foreach (var item in blockList)
            {
                item.Block.Top += diffy;
            }
        }

        /// <summary>
        /// Applies the selection state to the block and every block that GetBlocksToMove says
        /// travels with it. A block not in the current tree is ignored.
        /// </summary>
        private void ChangeSelectState(AbstractBlock block, bool isSelected)
        {
            if (block == null)
            {
                return;
            }
            var target = RootBlockNode.FindNodeFromBlock(block);
            if (target == null)
            {
                return;
            }
            foreach (var blockNode in target.GetBlocksToMove())
            {
                blockNode.IsSelected = isSelected;
            }
        }

        /// <summary>
        /// Maps a focused or dragged element to the block that is handled. An element whose IsBlock
        /// is false resolves to the block of its parent node. That lookup requires the element to
        /// be in the tree under a parent.
        /// </summary>
        private AbstractBlock GetBlock(AbstractBlock block)
        {
            if (block == null)
            {
                return null;
            }
            return block.IsBlock ? block : RootBlockNode.FindNodeFromBlock(block).Parent.ToBlockNode().Block;
        }

        /// <summary>
        /// Finds the first tree block whose Left and Top are each within 0.5 of the point. Exact
        /// float equality would miss positions that rounding moved slightly.
        /// </summary>
        private BlockNode GetTargetBlock(Point point)
        {
            var rootNode = RootBlockNode;
            return rootNode?.FlattenExceptNullBlock()
                .FirstOrDefault(x
                    => Math.Abs(x.Block.Left - point.X) < 0.5 &&
                       Math.Abs(x.Block.Top - point.Y) < 0.5);
        }

        /// <summary>
        /// PointX and PointY are treated as deltas, so the outline follows the drag step by step.
        /// </summary>
        private void OnBlockCopying(object sender, MovingEventArgs e)
        {
            Canvas.SetLeft(rect, Canvas.GetLeft(rect) + e.PointX);
            Canvas.SetTop(rect, Canvas.GetTop(rect) + e.PointY);
        }

        /// <summary>
        /// Removing the outline first means it disappears even when no Command is set.
        /// </summary>
        private void OnBlockFinishCopying(object sender, PointEventArgs e)
        {
            Children.Remove(rect);
            if (Command == null)
            {
                return;
            }
            // A RoutedCommand needs a target element, so it gets this panel. Other commands
            // receive the selected item and the drop point as ClipboardData.
            var command = Command as RoutedCommand;
            if (command != null)
            {
                command.Execute(CommandParameter, CommandTarget);
                return;
            }
            Command.Execute(new ClipboardData(SelectedItem, new Point(e.PointX, e.PointY)));
        }

        /// <summary>
        /// Snaps a released block to the first matching neighbour of each other block, restructures
        /// the tree, and remembers the block for reselection after the rebuild.
        /// </summary>
        private void OnBlockFinishMoving(object sender, EventArgs e)
        {
            var block = GetBlock(sender as AbstractBlock);
            if (block == null)
            {
                return;
            }
            // Clearing the follower list makes the next drag build a fresh one.
            movingBlockList = null;
            if (block.Top < 0)
            //ブロックの位置がy<0になったら強制的に移動
            {
                BlockPositionForceToZero(block);
            }
            // If a copy outline is present, the release belongs to a copy: the outline is removed
            // and no connecting happens.
            if (Children.Contains(rect))
            {
                Children.Remove(rect);
                return;
            }
            // Every connector of the released block is shifted into panel coordinates. Its Bottom
            // is replaced by the lowest free bottom of its whole chain, so a stack snaps below by
            // its last block.
            var blockConnectors = block.Connectors.Select(
                    x =>
                        x.AreaId != ConnectAreaId.Bottom
                            ? Connector.Offset(x, block.Left, block.Top)
                     : GetLastBottomConnector(GetBottomConnector(RootBlockNode, block, x),
                         RootBlockNode)).ToList();
            // ToArray below takes a snapshot because connecting changes the tree while this loop
            // runs.
            var itemList = RootBlockNode.FlattenExceptNullBlock().Where(x => x.Block != block);

            foreach (BlockNode item in itemList.ToArray())
            {
                var itemConnectors = item.Block.Connectors.Select(
                    x => Connector.Offset(x, item.Block.Left, item.Block.Top)
                );
                // Pairs each moving connector with each stationary one and keeps the first that is
                // connectable and not rejected by either block. So at most one join is made per
                // stationary block.
                var connectorPair =
                    blockConnectors.SelectMany(c => itemConnectors, (c1, c2) => new ConnectorListObj(c1, c2))
                        .FirstOrDefault(x => x.c1.Connectable(x.c2) 
                                             && !x.c1.InvalidBlock(item.Block) 
                                             && !x.c2.InvalidBlock(block));
                if (connectorPair == null)
                {
                    continue;
                }
                if (GetContinueCondition(connectorPair, block, item))
                {
                    continue;
                }
                // Stacking joins reparent nodes in the tree; parameter joins go through the
                // blocks' Connect.
                if (IsVerticalConnected(connectorPair.c1.AreaId, connectorPair.c2.AreaId))
                {
                    ConnectBlockVertical(connectorPair.c1, connectorPair.c2, item, block);
                    continue;
                }
                ConnectParameterBlock(connectorPair.c1, connectorPair.c2, item, block);
            }
            // The new position is remembered before Invalidate so that, after the tree is
            // replaced, the same block can be refocused.
            cachedBlockPoint = new KeyValuePair<Type, Point>(
                block.GetType(), new Point(block.Left, block.Top));
            Invalidate();
        }

        /// <summary>
        /// Publishes the focused block's DataContext as SelectedItem and marks it and its followers
        /// as selected. Setting SelectedItem also runs OnSelectedItemChanged for the matching
        /// block.
        /// </summary>
        private void OnBlockGotFocus(object sender, RoutedEventArgs e)
        {
            var block = GetBlock(sender as AbstractBlock);
            if (block == null)
            {
                return;
            }
            if (block.IsBlock)
            {
                SelectedItem = block.DataContext;
            }
            else
            {
                var nodeParent = RootBlockNode.FindNodeFromBlock(block)?.Parent?.ToBlockNode().Block;
                SelectedItem = nodeParent?.DataContext;
            }
            ChangeSelectState(block, true);
        }

        /// <summary>
        /// Clears selection on the block and its followers. Only AbstractBlock senders are handled.
        /// </summary>
        private void OnBlockLostFocus(object sender, RoutedEventArgs e)
        {
            ChangeSelectState(sender as AbstractBlock, false);
        }

        /// <summary>
        /// Moves every follower by the drag delta. The dragged element itself is left out of the
        /// list so it is not shifted twice.
        /// </summary>
        private void OnBlockMoving(object sender, MovingEventArgs e)
        {
            var draggingBlock = sender as AbstractBlock;
            var block = GetBlock(sender as AbstractBlock);
            if (block == null || draggingBlock == null)
            {
                return;
            }
            // The follower list is computed once per drag. Each entry is mapped back through its
            // own RootNode to the block stored in the tree.
            if (movingBlockList == null)
            {
                var node = RootBlockNode.FindNodeFromBlock(block);
                movingBlockList = node?.GetBlocksToMove().Select(
                        x => x.RootNode.FindNodeFromBlock(x).ToBlockNode().Block)
                    .Where(x => x != draggingBlock).ToList();
            }
            // Example: a delta of (3, -2) moves every follower 3 right and 2 up on this event.
            movingBlockList.ForEach(x =>
            {
                x.Left += e.PointX;
                x.Top += e.PointY;
            });
        }

        /// <summary>
        /// Remembers the requesting block and pushes the root back through its binding, so the
        /// resulting rebuild can refocus it.
        /// </summary>
        private void OnBlockRequestUpdating(object sender, EventArgs e)
        {
            var block = sender as AbstractBlock;
            if (block == null)
            {
                return;
            }
            cachedBlockPoint = new KeyValuePair<Type, Point>(
                block.GetType(), new Point(block.Left, block.Top));
            Invalidate();
        }

        /// <summary>
        /// Builds the outline for a copy drag. It covers the block, its widest nested reach, and
        /// every block stacked below it through connected Bottom connectors, and is placed at the
        /// start point.
        /// </summary>
        private void OnBlockStartCopying(object sender, PointEventArgs e)
        {
            var block = sender as AbstractBlock;
            if (block == null)
            {
                return;
            }
            var currentNode = RootBlockNode.FindNodeFromBlock(block);
            // Example of the extension below: current block at Left 10 with width 100 and the
            // chosen child at Left 40 with width 150 gives width 100 + (40 + 150) - (10 + 100) =
            // 180.
            var width = block.CalcWidth(currentNode);
            if (currentNode.Children != null && currentNode.Children.Any())
            {
                // Chooses the child with the largest value from OrderByWidthFunc, which scores by
                // CalcHeight. The extension is applied only if that child starts further right and
                // is wider than the current block.
                BlockNode rightestNode = currentNode.Children.OrderBy(OrderByWidthFunc()).Last().ToBlockNode();
                if (rightestNode?.Block != null &&
                    rightestNode != currentNode &&
                    rightestNode.Block.Left > currentNode.Block.Left &&
                    rightestNode.Block.CalcWidth(rightestNode) >
                    currentNode.Block.CalcWidth(currentNode))
                {
                    width += rightestNode.Block.Left + rightestNode.Block.CalcWidth(rightestNode) -
                             (currentNode.Block.Left + currentNode.Block.CalcWidth(currentNode));
                }
            }
            var height = block.CalcHeight(currentNode);
            // Walks down the chain one connected Bottom at a time, adding each block's height and
            // keeping the greatest width.
            while (block.Connectors.FirstOrDefault(
                          x => x.AreaId == ConnectAreaId.Bottom && x.IsConnected) !=
                      null)
            {
                block = block.Connectors.First(
                    x => x.AreaId == ConnectAreaId.Bottom && x.IsConnected).ConnectedBlock;
                currentNode = RootBlockNode.FindNodeFromBlock(block);
                var rectWidth = block.CalcWidth(currentNode);
                if (currentNode.Children != null && currentNode.Children.Any())
                {
                    // Inside the chain the child is chosen by OrderByHeightFunc, which scores by
                    // CalcWidth.
                    BlockNode rightestNode = currentNode.Children.OrderBy(OrderByHeightFunc()).Last().ToBlockNode();
                    if (rightestNode?.Block != null &&
                        rightestNode != currentNode &&
                        rightestNode.Block.Left > currentNode.Block.Left &&
                        rightestNode.Block.CalcWidth(rightestNode) >
                        currentNode.Block.CalcWidth(currentNode))
                    {
                        rectWidth += rightestNode.Block.Left + rightestNode.Block.CalcWidth(rightestNode) -
                                     (currentNode.Block.Left + currentNode.Block.CalcWidth(currentNode));
                    }
                }
                width = Math.Max(width, rectWidth);
                height += block.CalcHeight(RootBlockNode.FindNodeFromBlock(block));
            }
            // Fill alpha 0x40 makes the outline translucent over the blocks.
            rect = new Rectangle
            {
                Width = width,
                Height = height,
                Fill = new SolidColorBrush(Color.FromArgb(0x40, 0xf0, 0xf0, 0xff)),
                Stroke = new SolidColorBrush(Colors.Gray),
                StrokeThickness = 2
            };
            Canvas.SetLeft(rect, e.PointX);
            Canvas.SetTop(rect, e.PointY);
            // Maximum Z-index keeps the outline above every block during the drag.
            Panel.SetZIndex(rect, int.MaxValue);
            Children.Add(rect);
        }

        /// <summary>
        /// Detaches the block about to be dragged from whatever it is joined to and raises it, with
        /// its followers, to the front.
        /// </summary>
        private void OnBlockStartMoving(object sender, EventArgs e)
        {
            var block = GetBlock(sender as AbstractBlock);
            if (block == null)
            {
                return;
            }
            // Reset so OnBlockMoving builds the follower list for this drag.
            movingBlockList = null;
            var node = RootBlockNode.FindNodeFromBlock(block);
            // The null check that follows is what guards here.
            AssertHelper.Assert(node != null, "must not be null.");
            if (node == null)
            {
                return;
            }
            var parentNode = node.Parent?.ToBlockNode();
            if (parentNode == null)
            {
                return;
            }

            //親ブロック
            if (parentNode.Block != null && !(parentNode.Block is IfElseStatements))
            {
                // A block nested under another block (other than an IfElseStatements) is dragged
                // out as a parameter. It is raised and unlinked from its host first.
                Panel.SetZIndex(block, int.MaxValue);
                DisconnectParamterBlock(node); //コネクト解除
            }
            // Any block then cuts its top link and takes the blocks below it in the same group
            // along, raised to the front.
            if (node.Block != null)
            {
                //子ブロック
                foreach (var x in node.GetBlocksToMove())
                {
                    Panel.SetZIndex(x, int.MaxValue);
                }
                DisconnectBlockVertical(node);
            }
        }

        /// <summary>
        /// Accepts only drags that carry exactly one data format whose payload is IBlockDropData.
        /// Other drags pass through unhandled.
        /// </summary>
        [CoverageExclude]
        private void OnDrop(object sender, DragEventArgs e)
        {
            var formats = e.Data?.GetFormats();
            if (formats == null || formats.Length != 1
                || !(e.Data.GetDragDropData(formats[0]) is IBlockDropData data))
            {
                return;
            }
            // DropPoint is set before DropCommand runs so the command sees where the drop landed.
            var dropPoint = e.GetPosition(this);
            data.DropPoint = dropPoint;
            DropCommand.Execute(new Tuple<IBlockDropData, object>(data, DataContext));

            // Subtracting the click offset within the dragged item gives its intended top-left.
            // Example: drop at (200, 150) with click (20, 10) gives (180, 140), which
            // DroppedProcess looks up.
            dropPoint = new Point(
                data.DropPoint.X - data.ClickPoint.X,
                data.DropPoint.Y - data.ClickPoint.Y);
            var target = GetTargetBlock(dropPoint);
            DroppedProcess(dropPoint);

            e.Handled = true;
        }

        /// <summary>
        /// Scores a child node by its block's CalcWidth, or 0 when it has no block.
        /// OnBlockStartCopying uses it when walking the lower chain.
        /// </summary>
        private Func<TreeNodeBase<BlockNode>, double> OrderByHeightFunc()
        {
            return x =>
            {
                double value = 0;
                if (x.ToBlockNode().Block != null)
                {
                    value = x.ToBlockNode().Block.CalcWidth(x.ToBlockNode());
                }
                return value;
            };
        }

        /// <summary>
        /// Scores a child node by its block's CalcHeight, or 0 when it has no block.
        /// OnBlockStartCopying uses it for the first block.
        /// </summary>
        private Func<TreeNodeBase<BlockNode>, double> OrderByWidthFunc()
        {
            return x =>
            {
                double value = 0;
                if (x.ToBlockNode().Block != null)
                {
                    value = x.ToBlockNode().Block.CalcHeight(x.ToBlockNode());
                }
                return value;
            };
        }

        #region 独自定義イベント

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        #region 未使用

        /// <summary>
        /// Panning starts only if Space is held at the left press, and then the press position is
        /// recorded.
        /// </summary>
        private void OnScriptBlockPanelMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            panning = Keyboard.IsKeyDown(Key.Space);
            if (panning)
            {
                prevPos = e.GetPosition(sender as UIElement);
            }
        }

        /// <summary>
        /// Releasing the left button always ends panning.
        /// </summary>
        private void OnScriptBlockPanelMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (panning)
            {
                panning = false;
            }
        }

        /// <summary>
        /// While panning, only the last pointer position is stored; nothing is scrolled or moved
        /// here.
        /// </summary>
        private void OnScriptBlockPanelMouseMove(object sender, MouseEventArgs e)
        {
            if (!panning)
            {
                return;
            }
            var p = e.GetPosition(sender as UIElement);
            prevPos = p;
        }

        #endregion

        #region ユーティリティ

        /// <summary>
        /// 描画更新
        /// </summary>
        private void Invalidate()
        {
            var bindingExpression = GetBindingExpression(RootBlockNodeProperty);
            bindingExpression?.UpdateSource();
        }

        /// <summary>
        /// Climbs visual parents until one has a non-zero ActualHeight. It returns 0 when none
        /// does.
        /// </summary>
        private static double GetOwnerHeight(FrameworkElement element)
        {
            if (element == null)
            {
                return 0;
            }
            if (!(element.ActualHeight).Equals(0d))
            {
                return element.ActualHeight;
            }
            return GetOwnerHeight(VisualTreeHelper.GetParent(element) as FrameworkElement);
        }
        /// <summary>
        /// Gives a block's vertical extent relative to the owner so MakeLazyRenderNodes can test it
        /// against the visible band.
        /// </summary>
        private Rect BlockBounds(AbstractBlock block, FrameworkElement owner)
        {
            var tl = new Point();
            var br = new Point();
            // With a measured owner, both corners are mapped from the block's coordinate space
            // into the owner's with TranslatePoint.
            if (!owner.ActualHeight.Equals(0d))
            {
                tl = block.TranslatePoint(new Point(block.Left, block.Top), owner);
                br = block.TranslatePoint(new Point(block.Left + block.Width, block.Top + block.Height), owner);
            }
            else // 親要素の高さが計測できないとき
            {
                // Otherwise the position is estimated from this panel's container index in the
                // enclosing ListView. That requires such a ListView ancestor.
                var parentItemCtrl = this.FindVisualParent<ListView>();
                var item = parentItemCtrl.ItemContainerGenerator.ContainerFromItem(this.DataContext);

                // 見える範囲のブロックを読み込み
                var itemIndex = parentItemCtrl.ItemContainerGenerator.IndexFromContainer(item);
                tl = new Point(block.Left, block.Top);
                br = new Point(block.Left + block.Width, block.Top + block.Height);
                // Example: container index 2 adds 600 to both Y values; index 0 or -1 adds
                // nothing.
                if (itemIndex > 0)
                {
                    tl.Y += itemIndex * 300;
                    br.Y += itemIndex * 300;
                }

            }

            return new Rect(tl, br);
        }

        /// <summary>
        /// ブロックの上下をつなげる
        /// </summary>
        private void ConnectBlockVertical(
            Connector cMoved, Connector cStopped, BlockNode item, AbstractBlock block)
        {
            if (cMoved.AreaId == ConnectAreaId.Top)
            {
                // An IfDo lives inside a grouping node, so the released block is placed after that
                // group within the group's own parent.
                if (item.Block is IfDo)
                {
                    var grandparent = item.Parent.ToBlockNode();
                    ConnectBlockVerticalCore(block, grandparent, grandparent.Parent.ToBlockNode());
                    return;
                }
                if (item.Block is IfElseStatements)
                {
                    // Item is not among its own children, so IndexOf gives -1 and the released
                    // group is placed at index 0 of item's children when it has any, or appended
                    // when it has none.
                    ConnectBlockVerticalCore(block, item, item);
                    return;
                }
                // A logical block with more than two child nodes takes the released group into its
                // third child node.
                if (item.Block is AbstractLogicalBlock && item.Children.Count > 2)
                {
                    ConnectBlockVerticalCore(block, item, item.Children[2].ToBlockNode());
                    return;
                }
                // The default case places the released group right after item among item's
                // siblings.
                ConnectBlockVerticalCore(block, item, item.Parent.ToBlockNode());
            }
            else if (cMoved.AreaId == ConnectAreaId.Bottom)
            {
                // Already stacked exactly beneath, with both connectors linked to each other, so
                // nothing changes.
                if (block.Left.Equals(item.Block.Left)
                    && block.Top.Equals(item.Block.Top - block.Height)
                    && cMoved.ConnectedBlock == item.Block
                    && cStopped.ConnectedBlock == block)
                {
                    return;
                }
                var node = RootBlockNode.FindNodeFromBlock(block);
                AssertHelper.Assert(node != null, "must not be null.");
                if (node?.Parent == null)
                {
                    return;
                }
                //Resultに引っ張られる対策
                if (node.Parent.ToBlockNode()?.Block is OperationResult)
                {
                    return;
                }
                // Same sibling list means they are already in one group. When item has no parent,
                // the check also stops here.
                if (item.Parent?.Children?.Equals(node.Parent.Children) ?? true)
                {
                    return;
                }
                // Item's whole group is handed to the released block's group, with no position
                // given.
                item.Parent.MoveChildren(node.Parent);
            }
        }

        /// <summary>
        /// Places the released block's group right after target among parent's children, unless it
        /// is already under parent. Example: parent children [A, B, C], target B at index 1, so the
        /// group goes to position 2; if target is last, it is appended.
        /// </summary>
        private void ConnectBlockVerticalCore(AbstractBlock block, BlockNode target, BlockNode parent)
        { //Parentすり替えただけでOKでしょ
            var index = parent.Children.IndexOf(target);
            var node = RootBlockNode.FindNodeFromBlock(block);
            if (node.Parent != parent)
            {
                if (index < parent.Children.Count - 1)
                {
                    node.Parent.MoveChildren(parent, index + 1);
                }
                else
                {
                    node.Parent.MoveChildren(parent);
                }
            }
        }

        /// <summary>
        /// Decides which side performs a parameter join. A plus connector or a ParameterBottom
        /// target makes the stationary block take the released one. Otherwise the released block is
        /// held by its body and connects itself to the stationary block, with the connectors passed
        /// in swapped order.
        /// </summary>
        private void ConnectParameterBlock(Connector cMoved, Connector cStopped, BlockNode item, AbstractBlock block)
        {
            if (cMoved.IsPlus || cStopped.AreaId == ConnectAreaId.ParameterBottom)
            {
                item.Block.Connect(block, RootBlockNode, cMoved, cStopped);
            }
            //Plusでない場合は腹を掴んで引っ張ってる状態なので引数ブロックを動かす
            else
            {
                block.Connect(item.Block, RootBlockNode, cStopped, cMoved);
            }
        }

        /// <summary>
        /// ブロックを切り離す
        /// </summary>
        private void DisconnectBlockVertical(BlockNode item)
        {
            // 切り離し対象ブロックが上のブロックと繋がってた場合は切る
            var parentConnector = item.Block.FindConnector(ConnectAreaId.Top);
            // Nothing to cut if the block has no Top connector or it is free.
            if (parentConnector == null || parentConnector.IsConnected == false)
            {
                return;
            }
            // Both ends of the link are cleared, so neither block still refers to the other.
            var childConnector = parentConnector.ConnectedBlock.FindConnector(ConnectAreaId.Bottom);
            //上ブロック
            AssertHelper.Assert(childConnector != null, "must not be null");
            parentConnector.ConnectedBlock = null;
            if (childConnector != null)
            {
                childConnector.ConnectedBlock = null;
            }
            //朱に交わり赤くなる、天塩にかけた兄弟ブロックの位置を変更しないように無駄にBlockNode挿入してみる
            BlockNode newParent = new BlockNode();
            // Example: siblings [A, B, C, D] with item C at index 2 give count 2, so C and D move
            // into the new node, which is hung under the root as a separate stack.
            var index = item.Parent.Children.IndexOf(item); //itemより下のブロックを一旦新規親ブロックにぶら下げて
            var count = item.Parent.Children.Count() - index;
            item.Parent.MoveChildren(newParent, index, count);
            RootBlockNode.AddChild(newParent); //Rootにぶら下げる
        }

        /// <summary>
        /// 引数ブロックの接続を解除
        /// </summary>
        private void DisconnectParamterBlock(BlockNode item)
        {
            //親ブロック
            var parentBlock = item?.Parent;
            // Only a node whose parent is a BlockNode can be detached as a parameter.
            var parentNode = parentBlock?.ToBlockNode();
            if (parentNode == null)
            {
                return;
            }
            // An empty BlockNode replaces the item in its slot, so the positions of the host's
            // other child slots are unchanged.
            item.Parent.Children[parentNode.Children.IndexOf(item)] = new BlockNode();
            //Rootに引数ブロックだけがぶら下がったBlockNodeをぶら下げておく
            item.RemoveOwn();
            // The detached block goes into its own wrapper under the root, becoming a
            // free-standing stack.
            var newParentNode = new BlockNode();
            newParentNode.AddChild(item);
            RootBlockNode.AddChild(newParentNode);
            //親ブロックのレイアウトをもとに戻す
            if (IsLayoutTarget(parentNode))
            {
                // The host's height change is pushed to the blocks below it. Example: a host
                // shrinking from 80 to 50 moves everything stacked under it up by 30.
                var oldHeight = parentNode.Block.Height;
                parentNode.Block.UpdateLayout(parentNode);
                UpdateDownword(parentNode, 0, parentNode.Block.Height - oldHeight);
            }
            //引数ブロックからコネクトを解除
            var con = item.Block.Connectors.FirstOrDefault(
                x => x.ConnectedBlock == parentNode.Block);
            // The null checks below guard each side before its link is cleared.
            AssertHelper.Assert(con != null, "must not be null.");
            //親ブロック
            var connectedCon = parentNode.Block.Connectors.FirstOrDefault(
                x => x.ConnectedBlock == item.Block);
            AssertHelper.Assert(connectedCon != null, "must not be null.");
            if (con != null)
            {
                con.ConnectedBlock = null;
            }
            if (connectedCon != null)
            {
                connectedCon.ConnectedBlock = null;
            }
        }

        /// <summary>
        /// リストからブロックのレイアウトを作成
        /// </summary>
        private void LayoutAllBlocks()
        {
            // Lays out each top-level group as its own stack, then hides off-screen blocks and
            // applies the zoom offset. Clearing triggerList first keeps triggers from a previous
            // layout out of LayoutTrigger.
            var root = RootBlockNode;
            if (root == null) return;
            triggerList.Clear();
            foreach (var child in root.Children.OfType<BlockNode>())
            {
                LayoutBlock(child);
            }
            Render();
            Arrange();
        }

        /// <summary>
        /// Stacks a group's child blocks top to bottom. The first keeps its stored position; each
        /// later one goes under the previous one and gets its connectors linked.
        /// </summary>
        private void LayoutBlock(BlockNode node)
        {
            var childBlockNodeList = node.Children.OfType<BlockNode>();
            var lastBlockNode = childBlockNodeList.FirstOrDefault();
            if (lastBlockNode == null)
            {
                return;
            }

            //ブロック1つの要素は動かさない（中身は動かすが、ブロック位置は動かさない）
            foreach (var childBlock in childBlockNodeList.Skip(1))
            {
                // Each block is laid out (nested content included) before its height is used to
                // place the next one.
                LayoutBlockOneLine(lastBlockNode);
                if (childBlock.Block != null)
                {
                    // The 40 offsets: a logical block after a plain one starts 40 further right, a
                    // plain block after a logical one starts 40 further left, and two logical
                    // blocks line up. Example: a logical block at Left 100 followed by a plain one
                    // puts it at 60.
                    childBlock.Block.Left = lastBlockNode.Block.Left;
                    if (childBlock.Block is AbstractLogicalBlock)
                    {
                        childBlock.Block.Left += 40;
                        //上辺下辺からのはみ出し分をずらす    
                    }
                    if (lastBlockNode.Block is AbstractLogicalBlock)
                    {
                        childBlock.Block.Left -= 40; //子ブロックを左へ     
                    }
                    // Placed directly below the previous block using its computed height.
                    childBlock.Block.Top = lastBlockNode.Block.Top + lastBlockNode.Block.CalcHeight(lastBlockNode);
                    //接続設定
                    var co = lastBlockNode.Block.FindConnector(ConnectAreaId.Bottom);
                    var cc = childBlock.Block.FindConnector(ConnectAreaId.Top);
                    //リストから読み込んだだけではBlockとConnectorの接続が行われないので、ここで明示的に接続させる
                    if (lastBlockNode.Block is AbstractLogicalBlock)
                    {
                        // Below a logical block, the next block goes under its first nested child
                        // and connects to that child's Bottom connector instead of the logical
                        // block's own.
                        var child = lastBlockNode.Children[0].ToBlockNode();
                        //こうしないと、アイコンがーやらーが生まれてdrawingvisualがーやらーされる不具合が出る
                        childBlock.Block.Top = child.Block.Top + child.Block.CalcHeight(child);
                        co = child.Block.FindConnector(ConnectAreaId.Bottom);
                    }

                    // Links made from the tree alone are written into both connectors here so
                    // later drag logic sees the stack as joined.
                    if (co != null && cc != null)
                    {
                        co.ConnectedBlock = childBlock.Block;
                        cc.ConnectedBlock = lastBlockNode.Block;
                    }

                    // Children with a null block are skipped without becoming the previous block.
                    lastBlockNode = childBlock;
                }
            }
            //最後の奴をレイアウト
            var lastChildlockNode = childBlockNodeList.Last();
            LayoutBlockOneLine(lastChildlockNode);
        }

        /// <summary>
        /// Runs after the whole tree is laid out, so trigger blocks size against their finished
        /// contents.
        /// </summary>
        private void LayoutTrigger()
        {
            foreach (var item in triggerList)
            {
                item.Block.UpdateLayout(item);
            }
        }

        /// <summary>
        /// 遅延描画
        /// </summary>
        private void LazyRender()
        {
            if (delayDrawLockFlag)
            {
                return;
            }

            // The flag is set before the loop is scheduled, so calls from other panels in the
            // meantime do not start a second one.
            delayDrawLockFlag = true;
            // Dispatcher.InvokeAsync runs the loop on this panel's UI thread, and each await
            // resumes there, so Visibility is changed on the owning thread.
            this.Dispatcher.InvokeAsync(async () =>
            {
                try
                {
                    while (delayDrawNodes.Any())
                    {
                        var q = new Queue<AbstractBlock>();
                        lock (delayDrawNodes)
                        {
                            var deleteKeys = new Queue<double>();
                            // Keys are collected first and removed after the scan, because a
                            // SortedDictionary cannot be changed while it is enumerated.
                            foreach (var pair in delayDrawNodes.Take(10))
                            {
                                q.Enqueue(pair.Value);
                                deleteKeys.Enqueue(pair.Key);
                            }

                            foreach (var key in deleteKeys)
                            {
                                delayDrawNodes.Remove(key);
                            }
                        }

                        foreach (AbstractBlock item in q)
                        {
                            item.Visibility = Visibility.Visible;
                            await Task.Delay(1);
                        }

                        await Task.Delay(1);
                    }

                }
                finally
                {
                    // 最後はおなじスレッド
                    delayDrawLockFlag = false;
                }
            });
        }

        /// <summary>
        /// Hides every block (except WhenDo) that lies fully outside the owner's height widened by
        /// 30 on each side, and queues it with a key equal to its distance from that band.
        /// </summary>
        private void MakeLazyRenderNodes(FrameworkElement owner)
        {
            // An unmeasured owner falls back to the nearest ancestor height, or 0 if none has one.
            var height = owner.ActualHeight;
            if ((height).Equals(0d))
            {
                height = GetOwnerHeight(owner);
            }
            const double margin = 30d;
            double minHeight = 0 - margin;
            double maxHeight = height + margin;
            foreach (AbstractBlock item in Children.OfType<AbstractBlock>())
            {
                if (item is WhenDo) continue;

                var boundry = BlockBounds(item, owner); //ブロックの上下位置
                // A block that overlaps the band at all stays visible.
                if (maxHeight >= boundry.Top &&
                    boundry.Bottom >= minHeight)
                {
                    continue;
                }
                item.Visibility = Visibility.Hidden;
                // Example: owner height 600 gives the band -30 to 630; a block spanning 700 to 760
                // gets key min(70, 790) = 70.
                var key = Math.Min(Math.Abs(maxHeight - boundry.Top), Math.Abs(boundry.Bottom - minHeight));
                lock (delayDrawNodes)
                {
                    // Collisions are resolved by stepping 0.01 until free, so a second block with
                    // key 70 is stored at 70.01 and revealed just after the first.
                    for (; delayDrawNodes.ContainsKey(key); key += 0.01)
                    {
                        // キーが一致しないように下一桁を調整
                        // SortedDictionaryでは、キーの重複はだめ
                    }
                    delayDrawNodes.Add(key, item);
                }
            }
        }

        /// <summary>
        /// Without a ScrollViewer ancestor there is no visible band, so no block is hidden or
        /// queued.
        /// </summary>
        private void Render()
        {
            var owner = this.FindVisualParent<ScrollViewer>();
            if (owner == null)
            {
                return;
            }

            MakeLazyRenderNodes(owner);

            // 非同期描画を予約
            LazyRender();
        }


        /// <summary>
        /// Subscribes the panel to all nine block events. RemoveEventHandler must detach the same
        /// set.
        /// </summary>
        private void AddEventHandler(AbstractBlock block)
        {
            block.StartMoving += OnBlockStartMoving;
            block.Moving += OnBlockMoving;
            block.FinishMoving += OnBlockFinishMoving;
            block.StartCopying += OnBlockStartCopying;
            block.Copying += OnBlockCopying;
            block.FinishCopying += OnBlockFinishCopying;
            block.GotFocus += OnBlockGotFocus;
            block.LostFocus += OnBlockLostFocus;
            block.RequestUpdating += OnBlockRequestUpdating;
        }

        /// <summary>
        /// Handlers are removed before disposal so the disposed block holds no reference back to
        /// the panel.
        /// </summary>
        private void CleanBlock(AbstractBlock block)
        {
            RemoveEventHandler(block);
            block.Dispose();
        }

        private void CleanBlocks()
        {
            foreach (var logicBlock in Children.OfType<AbstractBlock>())
            {
                CleanBlock(logicBlock);
            }
            // Clearing Children also removes any copy outline still on the canvas.
            Children.Clear();
        }

        /// <summary>
        /// Lays out a block, then each non-null child after linking it to this block, depth first.
        /// Trigger blocks are recorded for the second pass in LayoutTrigger.
        /// </summary>
        private void LayoutBlockOneLine(BlockNode node)
        {
            if (node.Block == null) return;
            if (node.Block.IsTrigger)
            {
                node.Block.UpdateLayout(node);
                triggerList.Add(node);
            }
            else
            {
                node.Block.UpdateLayout(node);
            }
            foreach (BlockNode childNode in node.Children
                                             .OfType<BlockNode>()
                                             .Where(x => x.Block != null))
            {
                node.Block.ConnectChild(childNode.Block);
                LayoutBlockOneLine(childNode);
            }
            // An OperationResult is laid out again after its children are placed.
            if (node.Block is OperationResult)
            {                       //リザルトブロックに引数を生やすメソッドが無いので条件分岐
                node.Block.UpdateLayout(node);
            }
        }

        /// <summary>
        /// Turns every non-null block of the tree into a canvas child. Each is subscribed to, has
        /// its Canvas position bound to its own Left and Top, is pointed at the new root, and
        /// starts at Z-index 0.
        /// </summary>
        private void PreparePanel(BlockNode newNode)
        {
            // ToArray makes a snapshot, so the tree is walked once before any block is touched.
            foreach (var block in newNode.FlattenExceptNullBlock().ToArray().Select(x => x.Block))
            {
                AddEventHandler(block);
                // OneWay bindings from the block's own Left/Top to Canvas.Left/Top mean that
                // changing block.Left or block.Top moves the element on the canvas.
                var leftBinding = new Binding("Left") {
                    Source = block,
                    Mode = BindingMode.OneWay
                };
                var topBinding = new Binding("Top")
                {
                    Source = block,
                    Mode = BindingMode.OneWay
                };
                BindingOperations.SetBinding(block, LeftProperty, leftBinding);
                BindingOperations.SetBinding(block, TopProperty, topBinding);
                block.RootNode = newNode;
                Panel.SetZIndex(block, 0);
                Children.Add(block);
            }
        }

        /// <summary>
        /// Mirror of AddEventHandler; it detaches the same nine handlers.
        /// </summary>
        private void RemoveEventHandler(AbstractBlock block)
        {
            block.StartMoving -= OnBlockStartMoving;
            block.Moving -= OnBlockMoving;
            block.FinishMoving -= OnBlockFinishMoving;
            block.StartCopying -= OnBlockStartCopying;
            block.Copying -= OnBlockCopying;
            block.FinishCopying -= OnBlockFinishCopying;
            block.GotFocus -= OnBlockGotFocus;
            block.LostFocus -= OnBlockLostFocus;
            block.RequestUpdating -= OnBlockRequestUpdating;
        }

        /// <summary>
        /// レイアウトを調整
        /// </summary>
        public void Arrange()
        {
            // Every block gets a render offset of -Zoom on both axes. Example: Zoom 1.5 shifts
            // each block by (-1.5, -1.5) without changing its Left/Top.
            foreach (var blockNode in RootBlockNode.FlattenExceptNullBlock())
            {
                //※座標は親から全部描画した時に親redrawしないとズレ直す
                blockNode.Block.RenderTransform = new TranslateTransform(-1 * Zoom, -1 * Zoom);
            }
        }

        /// <summary>
        /// Shifts the block on the far end of the connector, everything nested under it, and then,
        /// recursively through Bottom links, every block stacked below it, by the same delta.
        /// </summary>
        private void UpdateDownwardBlockPosition(Connector connector, double dx, double dy)
        {
            connector.ConnectedBlock.Left += dx;
            connector.ConnectedBlock.Top += dy;
            // The first entry of the flattened walk is skipped, on the basis that it is the block
            // already shifted above.
            BlockNode childNode = RootBlockNode.FindNodeFromBlock(connector.ConnectedBlock);
            if (childNode.Children != null)
            {
                foreach (var item in childNode.FlattenExceptNullBlock().Skip(1))
                {
                    item.Block.Left += dx;
                    item.Block.Top += dy;
                }
            }
            var con = connector.ConnectedBlock.FindConnector(ConnectAreaId.Bottom);
            if (con != null && con.IsConnected)
            {
                UpdateDownwardBlockPosition(con, dx, dy);
            }
        }

        /// <summary>
        /// Starts the downward shift at the node's Bottom connector. A block with nothing below it
        /// moves nothing.
        /// </summary>
        private void UpdateDownword(BlockNode node, double dx, double dy)
        {
            var bottomCon = node.Block.FindConnector(ConnectAreaId.Bottom);
            if (bottomCon != null && bottomCon.IsConnected)
            {
                UpdateDownwardBlockPosition(bottomCon, dx, dy);
            }
        }

        /// <summary>
        /// Payload handed to a non-routed Command when a copy finishes: the selected item and the
        /// release point.
        /// </summary>
        private class ClipboardData : IClipboardBlock
        {
            public ClipboardData(object target, Point pt)
            {
                Target = target;
                Point = pt;
            }

            public Point Point { get; private set; }

            public object Target { get; private set; }
        }

        /// <summary>
        /// Assert has an empty body, so calls to it leave state and control flow unchanged. The
        /// explicit null checks after each call do the guarding.
        /// </summary>
        private static class AssertHelper
        {
            public static void Assert(bool condition, string msg)
            {
            }
        }

        #endregion
    }
}
