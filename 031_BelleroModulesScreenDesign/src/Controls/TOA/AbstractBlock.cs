/*
 * Makes a draggable, selectable block control for a block editor, and provides the tree helpers
 * used to place blocks. A left press creates a mouse-input strategy. A plain press moves the
 * block. A press with Ctrl held raises copy events and tracks a virtual position without moving
 * the block itself. The strategies write straight into the block's private drag fields. Blocks
 * link to each other through Connector objects and through a BlockNode tree rooted at RootNode.
 * Width and height listeners refresh connector areas only once RootNode is set. Dispose detaches
 * connectors and those listeners.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.Modules.ScreenDesign.Controls.TOA.Actions;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using Bellero.Modules.ScreenDesign.Controls.TOA.Triggers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA
{
    public abstract class AbstractBlock : Control, IDisposable
    {
        // ドラッグ＆ドロップ時の動作
        public interface IMouseInput
        {
            void OnMouseLeftButtonDown(MouseButtonEventArgs e);
            void OnMouseLeftButtonUp(MouseButtonEventArgs e);
            void OnMouseMove(MouseEventArgs e);
        }

        // 共通の移動処理
        public abstract class AbstractMouseMoveInput : IMouseInput
        {
            protected AbstractMouseMoveInput(AbstractBlock block)
            {
                Block = block;
            }

            protected AbstractBlock Block { get; private set; }

            /// <summary>
            /// Records where in the block the cursor was pressed (diffPosition) and the block's
            /// Left/Top at that moment (prevPoint). Every later move computes the target from these
            /// two values. Capturing the mouse keeps moves arriving even when the cursor leaves the
            /// block.
            /// </summary>
            public void OnMouseLeftButtonDown(MouseButtonEventArgs e)
            {
                Block.diffPosition = e.GetPosition(Block);
                Block.prevPoint = new Point(Block.Left, Block.Top);
                Block.Focus();
                Block.CaptureMouse();
                OnMouseDownInternal(e);
            }

            public void OnMouseLeftButtonUp(MouseButtonEventArgs e)
            {
                Block.ReleaseMouseCapture();
                OnMouseUpInternal(e);
            }

            public void OnMouseMove(MouseEventArgs e)
            {
                // Ignores hover moves and moves after capture was lost, so a drag only continues
                // while the press that started it is held.
                if (e.LeftButton != MouseButtonState.Pressed || !Block.IsMouseCaptured)
                {
                    return;
                }

                // The target is the last recorded position plus how far the cursor has drifted
                // from its press point. For example, pressing at (5,5) inside a block at (100,100)
                // and moving so the cursor reads (15,5) gives x = 100 + 15 - 5 = 110 and y = 100.
                var dest = e.GetPosition(Block);
                var x = Block.prevPoint.X + dest.X - Block.diffPosition.X;
                var y = Block.prevPoint.Y + dest.Y - Block.diffPosition.Y;

                // No-op moves are dropped. Equals, unlike ==, also treats NaN as equal to NaN.
                if (Block.Left.Equals(x) && Block.Top.Equals(y))
                {
                    return;
                }

                OnMouseMoveInternal(e, new Point(x, y));
            }

            public abstract void OnMouseMoveInternal(MouseEventArgs e, Point next);
            protected abstract void OnMouseDownInternal(MouseButtonEventArgs e);
            protected abstract void OnMouseUpInternal(MouseButtonEventArgs e);
        }

        // 通常の移動
        public class MouseMoveInput : AbstractMouseMoveInput
        {
            public MouseMoveInput(AbstractBlock block) : base(block) { }

            public override void OnMouseMoveInternal(MouseEventArgs e, Point next)
            {
                // The first qualifying move only raises StartMoving and does not reposition the
                // block. prevPoint is left unchanged, so the next move still measures from the
                // press position. dragStart lives on the block, so calls through MoveBlock hit the
                // same first-move rule.
                if (!Block.dragStart)
                {
                    // 押下→認識ドラッグ開始前に移動
                    Block.dragStart = true;
                    Block.OnStartMoving(EventArgs.Empty);
                    return;
                }

                // The delta is taken before clamping. ValidatePosition may shrink dx and shift
                // next.X, and the adjusted dx is what Moving reports. dy passes through unchanged.
                var dx = next.X - Block.Left;
                var dy = next.Y - Block.Top;

                ValidatePosition(Block, ref dx, ref next);

                Block.Left = next.X;
                Block.Top = next.Y;
                Block.OnMoving(new MovingEventArgs(dx, dy));
                // Rebasing prevPoint on the new Left/Top makes the next move's target build on
                // where the block now is.
                Block.prevPoint = new Point(Block.Left, Block.Top);
            }

            protected override void OnMouseDownInternal(MouseButtonEventArgs e)
            {
            }

            protected override void OnMouseUpInternal(MouseButtonEventArgs e)
            {
                // A press and release without any move never set dragStart, so no FinishMoving is
                // raised for a simple click.
                if (Block.dragStart)
                {
                    Block.OnFinishMoving(EventArgs.Empty);
                    Block.dragStart = false;
                }
            }

            // 移動時の位置をチェック、左側の範囲外にブロックが配置される場合は強制的にずらす
            private static void ValidatePosition(AbstractBlock block, ref double dx, ref Point next)
            {
                if (block == null)
                {
                    return;
                }

                // Finds this block's node anywhere below RootNode. If RootNode is null or the
                // block is not in the tree, parent stays null and the clamp falls back to X = 0.
                var parent = block.RootNode?
                    .Descendants(x => x.Children.OfType<BlockNode>())?
                    .FirstOrDefault(y => y.Block == block)?
                    .ToBlockNode();

                AbstractBlock ancestor = null;
                if (parent != null)
                {
                    // Trigger and logical blocks measure against the block in their own node's
                    // first child. IfElseStatements measures against the first child of the parent
                    // node. Any other block type leaves ancestor null.
                    if (block is AbstractTriggerBlock || block is AbstractLogicalBlock)
                    {
                        ancestor = parent.Children?.Count > 0
                            ? parent.Children[0]?.ToBlockNode().Block
                            : null;
                    }
                    else if (block is IfElseStatements)
                    {
                        ancestor = parent.Parent?.Children?.Count > 0
                            ? parent.Parent?.Children[0]?.ToBlockNode().Block
                            : null;
                    }
                }

                // left is this block's horizontal offset from the reference block, so next.X -
                // left is where the reference block would end up. Example: Left 50, reference Left
                // 30, so left = 20. A move to next.X = 10 with dx = -40 gives -10 < 0. dx becomes
                // -30 and next.X becomes 20, which puts the reference block exactly at 0.
                var left = (ancestor != null) ? block.Left - ancestor.Left : 0;
                // Only leftward moves are clamped, so a block already past the limit can still be
                // dragged back to the right.
                if ((next.X - left) < 0 && dx < 0)
                {
                    dx -= (next.X - left);
                    next.X = block.Left + dx;
                }
            }
        }

        // ドラッグコピー
        public class DragCopyInput : AbstractMouseMoveInput
        {
            /// <summary>
            /// The copy's imagined position. It starts at the block's position on press and is
            /// advanced by each move, while the real block stays where it is.
            /// </summary>
            private Point virtualBlockPos;

            public DragCopyInput(AbstractBlock block) : base(block) { }

            public override void OnMouseMoveInternal(MouseEventArgs e, Point next)
            {
                // When Ctrl is no longer held, a move whose event shows the button released or
                // capture lost drops capture and stops. A null event, as sent by MoveBlock, skips
                // this check.
                if (!IsCtrlKeyPressed)
                {
                    if (e != null && (e.LeftButton != MouseButtonState.Pressed || !Block.IsMouseCaptured))
                    {
                        Block.ReleaseMouseCapture();
                        return;
                    }
                }

                // The block never moves in copy mode. Because prevPoint and GetPosition stay fixed
                // to the unmoved block, next is the absolute virtual target. Copying carries only
                // the step since the last reported virtual position.
                var dx = next.X - virtualBlockPos.X;
                var dy = next.Y - virtualBlockPos.Y;
                virtualBlockPos = next;
                Block.OnCopying(new MovingEventArgs(dx, dy));
            }

            /// <summary>
            /// Seeds the virtual position from prevPoint, which the base press handler has just set
            /// to the block's Left/Top.
            /// </summary>
            protected override void OnMouseDownInternal(MouseButtonEventArgs e)
            {
                virtualBlockPos = Block.prevPoint;
                Block.OnStartCopying(new PointEventArgs(virtualBlockPos.X, virtualBlockPos.Y));
            }

            protected override void OnMouseUpInternal(MouseButtonEventArgs e)
            {
                // Ctrlキー解除で移動
                if (!IsCtrlKeyPressed)
                {
                    Block.OnFinishMoving(EventArgs.Empty);
                    return;
                }
                Block.OnFinishCopying(new PointEventArgs(virtualBlockPos.X, virtualBlockPos.Y));
            }
        }

        #region static
        /// <summary>
        /// Default brushes shared by every block. Subclasses substitute their own through the
        /// virtual brush properties below.
        /// </summary>
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;
        private static readonly Brush unSelectedStrokeBrush;
        private static readonly Brush selectedStrokeBrush;

        /// <summary>Where a block's Top and Bottom connectors sit: 20 from its left edge; a one-row block is 40 high.</summary>
        protected const double ConnectAreaWidth = 20;
        protected const double ConnectAreaHeight = 40;

        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(
            "Fill", typeof(Brush), typeof(AbstractBlock), new PropertyMetadata(new SolidColorBrush(Colors.SkyBlue)));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(AbstractBlock), new PropertyMetadata(false, OnIsSelectedChanged));

        public static readonly DependencyProperty IsValidProperty = DependencyProperty.Register(
            "IsValid", typeof(bool), typeof(AbstractBlock), new PropertyMetadata(true, OnIsValidChanged));

        /// <summary>
        /// Left and Top start as NaN, meaning no position has been assigned. Move arithmetic on an
        /// unplaced block yields NaN.
        /// </summary>
        public static readonly DependencyProperty LeftProperty = DependencyProperty.Register(
            "Left", typeof(double), typeof(AbstractBlock), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Root of the block tree this block belongs to. When it is null, the size-change handlers
        /// skip connector updates and ValidatePosition clamps at X = 0.
        /// </summary>
        public static readonly DependencyProperty RootNodeProperty = DependencyProperty.Register(
            nameof(RootNode), typeof(BlockNode), typeof(AbstractBlock), new PropertyMetadata(null));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", typeof(Brush), typeof(AbstractBlock), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty
            .Register( "StrokeThickness", typeof(double), typeof(AbstractBlock), new PropertyMetadata(1.0));

        public static readonly DependencyProperty TopProperty = DependencyProperty.Register(
            "Top", typeof(double), typeof(AbstractBlock), new PropertyMetadata(double.NaN));
        #endregion

        /// <summary>
        /// Populated by subclasses through AddConnector. Dispose sets it to null, so connector
        /// lookups after disposal fail.
        /// </summary>
        private List<Connector> connectors = new List<Connector>();
        private Point diffPosition;
        /// <summary>
        /// Set on the first drag move and cleared on release. It tells MouseMoveInput whether
        /// StartMoving has been raised for the current gesture.
        /// </summary>
        private bool dragStart = false;
        private DependencyPropertyDescriptor heightDescripter;
        private Point prevPoint;
        private DependencyPropertyDescriptor widthDescripter;

        /// <summary>
        /// Replaced on every left press. It stays null until the first press, which MoveBlock and
        /// OnMouseLeftButtonUp allow for.
        /// </summary>
        protected IMouseInput mouseBehavior = null;

        public event EventHandler<MovingEventArgs> Copying;
        public event EventHandler<PointEventArgs> FinishCopying;
        public event EventHandler FinishMoving;
        public event EventHandler<MovingEventArgs> Moving;
        public event EventHandler RequestUpdating;
        public event EventHandler<PointEventArgs> StartCopying;
        public event EventHandler StartMoving;

        static AbstractBlock()
        {
            unSelectedStrokeBrush = new SolidColorBrush(Colors.Black);
            selectedStrokeBrush = new SolidColorBrush(Color.FromRgb(0xff, 0xb5, 0x18));
            backgroundBrush = new SolidColorBrush(Colors.SkyBlue);
            foregroundBrush = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// DependencyPropertyDescriptor.AddValueChanged holds a strong reference to the handler,
        /// and so to this block, until RemoveValueChanged runs in Dispose.
        /// </summary>
        protected AbstractBlock()
        {
            this.widthDescripter = DependencyPropertyDescriptor.FromProperty(WidthProperty, typeof(AbstractBlock));
            this.widthDescripter.AddValueChanged(this, new EventHandler(this.OnWidthChanged));

            this.heightDescripter = DependencyPropertyDescriptor.FromProperty(HeightProperty, typeof(AbstractBlock));
            this.heightDescripter.AddValueChanged(this, new EventHandler(this.OnHeightChanged));
        }

        /// <summary>
        /// The finalizer path passes false, so the base class releases nothing here. Managed
        /// cleanup happens only through an explicit Dispose.
        /// </summary>
        ~AbstractBlock()
        {
            this.Dispose(false);
        }

        public virtual AbstractBlock BottomConnectedBlock
        {
            get
            {
                // The block linked through this block's Bottom connector, or null when there is no
                // such connector or nothing is linked.
                return this.FindConnector(ConnectAreaId.Bottom)?.ConnectedBlock;
            }
        }

        public IEnumerable<Connector> Connectors
        {
            get
            {
                return this.connectors;
            }
        }

        public Brush Fill
        {
            get
            {
                return (Brush)this.GetValue(AbstractBlock.FillProperty);
            }
            set
            {
                this.SetValue(AbstractBlock.FillProperty, value);
            }
        }

        public virtual bool IsBlock
        {
            get
            {
                return true;
            }
        }

        public bool IsSelected
        {
            get
            {
                return (bool)this.GetValue(AbstractBlock.IsSelectedProperty);
            }
            set
            {
                this.SetValue(AbstractBlock.IsSelectedProperty, value);
            }
        }

        public virtual bool IsTrigger
        {
            get
            {
                return false;
            }
        }

        public bool IsValid
        {
            get
            {
                return (bool)this.GetValue(AbstractBlock.IsValidProperty);
            }
            set
            {
                this.SetValue(AbstractBlock.IsValidProperty, value);
            }
        }

        public double Left
        {
            get
            {
                return (double)this.GetValue(AbstractBlock.LeftProperty);
            }
            set
            {
                this.SetValue(AbstractBlock.LeftProperty, value);
            }
        }

        public BlockNode RootNode
        {
            get
            {
                return (BlockNode)this.GetValue(AbstractBlock.RootNodeProperty);
            }
            set
            {
                this.SetValue(AbstractBlock.RootNodeProperty, value);
            }
        }

        public Brush Stroke
        {
            get
            {
                return (Brush)this.GetValue(AbstractBlock.StrokeProperty);
            }
            set
            {
                this.SetValue(AbstractBlock.StrokeProperty, value);
            }
        }

        public double StrokeThickness
        {
            get
            {
                return (double)this.GetValue(AbstractBlock.StrokeThicknessProperty);
            }
            set
            {
                this.SetValue(AbstractBlock.StrokeThicknessProperty, value);
            }
        }

        public double Top
        {
            get
            {
                return (double)this.GetValue(AbstractBlock.TopProperty);
            }
            set
            {
                this.SetValue(AbstractBlock.TopProperty, value);
            }
        }

        protected virtual Brush BackgroundBrush
        {
            get
            {
                return backgroundBrush;
            }
        }

        protected virtual Brush ForegroundBrush
        {
            get
            {
                return foregroundBrush;
            }
        }

        protected virtual Brush SelectedStrokeBrush
        {
            get
            {
                return selectedStrokeBrush;
            }
        }

        protected virtual Brush UnselectedStrokeBrush
        {
            get
            {
                return unSelectedStrokeBrush;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unlinks every connector of this block, not the connectors on the other side, before
        /// dropping the list. It then detaches the size listeners so the descriptors no longer keep
        /// this block alive.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.Connectors != null)
                {
                    foreach (var c in this.Connectors)
                    {
                        c.ConnectedBlock = null;
                    }
                    this.connectors.Clear();
                    this.connectors = null;
                }

                if (this.widthDescripter != null)
                {
                    this.widthDescripter.RemoveValueChanged(this, this.OnWidthChanged);
                    this.widthDescripter = null;
                }

                if (this.heightDescripter != null)
                {
                    this.heightDescripter.RemoveValueChanged(this, this.OnHeightChanged);
                    this.heightDescripter = null;
                }
            }
        }

        /// <summary>
        /// Positions srcConnector at the target's Left/Top and dstConnector at this block's
        /// Left/Top. The two connectors are linked to each other's blocks only when Connectable
        /// accepts the pair; otherwise nothing changes and false is returned.
        /// </summary>
        internal bool AssignConnectedBlocks(Connector srcConnector, AbstractBlock target, Connector dstConnector)
        {
            var ofs1 = Connector.Offset(srcConnector, target.Left, target.Top);
            var ofs2 = Connector.Offset(dstConnector, this.Left, this.Top);
            if (ofs1.Connectable(ofs2))
            {
                srcConnector.ConnectedBlock = this;
                dstConnector.ConnectedBlock = target;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Precondition: node must wrap this block, or an InvalidOperationException is thrown. The
        /// base class returns its own Height; overrides can use the node to size around children.
        /// </summary>
        internal virtual double CalcHeight(BlockNode node)
        {
            if (node.Block != this)
            {
                throw new InvalidOperationException();
            }
            return this.Height;
        }

        internal virtual double CalcWidth(BlockNode node)
        {
            if (node.Block != this)
            {
                throw new InvalidOperationException();
            }
            return this.Width;
        }

        /// <summary>
        /// Looks up the tree nodes of this block and the target. If the target is not already under
        /// this block and the link is not through a Top connector, the target's node is moved into
        /// the child slot that GetIndexOfChildPlaceHolder gives for the connector area.
        /// </summary>
        internal virtual void Connect(AbstractBlock block, BlockNode rootNode, Connector srcConnector, Connector dstConnector)
        {
            var src = rootNode.Flatten().FirstOrDefault(x => x.Block == this);
            var dst = rootNode.Flatten().FirstOrDefault(x => x.Block == block);

            try
            {
                // Already a direct child of this block, so the tree is left alone. The finally
                // block still links the connectors.
                if ((dst != null ? dst.Parent.ToBlockNode().Block : null) == this)
                {
                    return;
                }
                if (dstConnector.AreaId != ConnectAreaId.Top)
                {
                    if (dst == null)
                    {
                        return;
                    }
                    // Calls RemoveOwn on the target's current parent node before the target is
                    // reinserted under this block.
                    dst.Parent?.RemoveOwn();
                    if (src == null)
                    {
                        return;
                    }
                    // The base class returns -1. Only subclasses that override
                    // GetIndexOfChildPlaceHolder give a usable slot. The placeholder child at that
                    // index is replaced by the target's node.
                    var index = this.GetIndexOfChildPlaceHolder(dstConnector.AreaId);
                    src.Children.RemoveAt(index);
                    src.InsertChild(index, dst);
                    dst.Parent = src;
                }
            }
            finally
            {
                // どの場合でも双方ともにコネクトする
                srcConnector.ConnectedBlock = this;
                // finally runs on every early return and on exceptions too, so the two connectors
                // end up linked whether or not the tree changed.
                dstConnector.ConnectedBlock = block;
            }

        }

        internal virtual void ConnectChild(AbstractBlock target)
        {
        }

        internal Connector FindConnector(ConnectAreaId id)
        {
            return this.connectors.FirstOrDefault(x => x.AreaId == id);
        }

        /// <summary>
        /// Maps a connector area to the index of its placeholder child in this block's node. The
        /// base class has no child slots.
        /// </summary>
        internal virtual int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            return -1;
        }

        internal virtual void UpdateConnectorArea()
        {
        }

        /// <summary>
        /// Guards the same node-to-block precondition as CalcHeight. Overrides lay out children
        /// after calling this.
        /// </summary>
        internal virtual void UpdateLayout(BlockNode node)
        {
            if (node.Block != this)
            {
                throw new InvalidOperationException();
            }
        }

        protected void AddConnector(Connector connector)
        {
            this.connectors.Add(connector);
        }

        /// <summary>
        /// Returns the target's Parameter connector, or null if the target is null or has no such
        /// connector.
        /// </summary>
        protected Connector GetSourceConnector(AbstractBlock target)
        {
            if (target == null)
            {
                return null;
            }
            var dstConnector = target.FindConnector(ConnectAreaId.Parameter);
            if (dstConnector == null)
            {
                return null;
            }

            return dstConnector;
        }

        protected virtual void OnRequestUpdating(EventArgs e)
        {
            this.RequestUpdating?.Invoke(this, e);
        }

        [Bellero.Utilities.CoverageExcludeAttribute]
        private static bool IsCtrlKeyPressed
        {
            get
            {
                // True when either Ctrl key is down. The key state is read live, so the answer can
                // differ between press and release.
                return (Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) == KeyStates.Down
                    || (Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) == KeyStates.Down;
            }
        }

        public static IMouseInput CreateBehavior(AbstractBlock block)
        {
            // The choice is fixed for the whole gesture. Ctrl held at press time selects copy
            // behaviour, and releasing Ctrl later only changes how DragCopyInput finishes.
            return IsCtrlKeyPressed ? new DragCopyInput(block) : new MouseMoveInput(block);
        }

        /// <summary>
        /// Moves the block to newPoint through the current strategy with a null event, as a drag
        /// move would, falling back to a fresh MouseMoveInput. With MouseMoveInput, a call made
        /// while dragStart is false only raises StartMoving and does not move the block.
        /// </summary>
        protected void MoveBlock(Point newPoint)
        {
            var input = this.mouseBehavior ?? new MouseMoveInput(this);
            if (input is AbstractMouseMoveInput behaviorInternal)
            {
                behaviorInternal.OnMouseMoveInternal(null, newPoint);
            }
        }

        protected virtual void OnCopying(MovingEventArgs e)
        {
            this.Copying?.Invoke(this, e);
        }

        protected virtual void OnFinishCopying(PointEventArgs e)
        {
            this.FinishCopying?.Invoke(this, e);
        }

        protected virtual void OnFinishMoving(EventArgs e)
        {
            this.FinishMoving?.Invoke(this, e);
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // Focus gives the same look as selection: a thickness of 2 with the selected brush.
            this.StrokeThickness = 2;
            this.Stroke = this.SelectedStrokeBrush;
        }

        protected virtual void OnHeightChanged(object sender, EventArgs e)
        {
            if (this.RootNode == null)
            {
                return;
            }
            this.UpdateConnectorArea();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            // Losing focus restores the unselected look even when IsSelected is still true.
            this.StrokeThickness = 1;
            this.Stroke = this.UnselectedStrokeBrush;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // Mouse.OverrideCursor is application-wide, so the hand cursor applies everywhere
            // until OnMouseLeave clears it.
            Mouse.OverrideCursor = Cursors.Hand;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            Mouse.OverrideCursor = null;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // A new strategy is chosen on each press from the current Ctrl state. Handled stops
            // the press from also being processed by containing elements.
            this.mouseBehavior = CreateBehavior(this);
            this.mouseBehavior.OnMouseLeftButtonDown(e);
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (this.mouseBehavior == null)
            {
                return;
            }
            this.mouseBehavior.OnMouseLeftButtonUp(e);
        }

        [Bellero.Utilities.CoverageExcludeAttribute]
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Same gate as the strategy's own check. Only captured, button-held moves reach
            // mouseBehavior.
            if (e.LeftButton != MouseButtonState.Pressed || !IsMouseCaptured)
            {
                return;
            }
            this.mouseBehavior.OnMouseMove(e);
        }

        protected virtual void OnMoving(MovingEventArgs e)
        {
            this.Moving?.Invoke(this, e);
        }

        protected virtual void OnStartCopying(PointEventArgs e)
        {
            this.StartCopying?.Invoke(this, e);
        }

        protected virtual void OnStartMoving(EventArgs e)
        {
            this.StartMoving?.Invoke(this, e);
        }

        protected virtual void OnWidthChanged(object sender, EventArgs e)
        {
            if (this.RootNode == null)
            {
                return;
            }
            this.UpdateConnectorArea();
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var block = d as AbstractBlock;
            if (block == null)
            {
                return;
            }
            var isSelected = (bool)e.NewValue;
            block.StrokeThickness = isSelected ? 2 : 1;
            block.Stroke = isSelected ? block.SelectedStrokeBrush : block.UnselectedStrokeBrush;
        }

        private static void OnIsValidChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var block = d as AbstractBlock;
            if (block == null)
            {
                return;
            }
            var isValid = (bool)e.NewValue;
            // An invalid block gets a newly created crimson fill. Becoming valid again restores
            // the class's BackgroundBrush.
            block.Fill = isValid ? block.BackgroundBrush : new SolidColorBrush(Colors.Crimson);
        }
    }

    public static class BlockNodeExtensions
    {
        /// <summary>
        /// Returns the first node in depth-first order whose Block is the given block, ignoring
        /// block-less nodes, or null if none matches.
        /// </summary>
        public static BlockNode FindNodeFromBlock(this BlockNode node, AbstractBlock block)
        {
            return node.FlattenExceptNullBlock().FirstOrDefault(x => x.Block == block);
        }

        /// <summary>
        /// Lazy pre-order walk: the node first, then each child's subtree in order. Children are
        /// cast with as BlockNode.
        /// </summary>
        public static IEnumerable<BlockNode> Flatten(this BlockNode node)
        {
            yield return node;
            if (node.Children != null)
            {
                foreach (var c in node.Children.SelectMany(x => Flatten(x as BlockNode)))
                {
                    yield return c;
                }
            }
        }

        /// <summary>
        /// Drops nodes whose Block is null, such as empty child slots, from the walk.
        /// </summary>
        public static IEnumerable<BlockNode> FlattenExceptNullBlock(this BlockNode node)
        {
            return Flatten(node).Where(x => x.Block != null);
        }

        /// <summary>
        /// Yields every block in root's subtree. If root's block has a Bottom connector, it also
        /// yields the subtrees of the siblings that come after root under the same parent. Example:
        /// parent children [A, root, B, C] gives index 1, so B and C follow after root's own
        /// blocks.
        /// </summary>
        public static IEnumerable<AbstractBlock> GetBlocksToMove(this BlockNode root)
        {
            // ToArray fixes each subtree's block list before anything is yielded, so the caller's
            // changes while enumerating do not alter it.
            foreach (var block in root.FlattenExceptNullBlock().Select(x => x.Block).ToArray())
            {
                yield return block;
            }

            // root がコネクターを持っていたら、次のブロックも動かす
            if (root.Block.FindConnector(ConnectAreaId.Bottom) != null)
            {
                var index = root.Parent.Children.IndexOf(root);
                foreach (var sibling in root.Parent.Children.OfType<BlockNode>().Skip(index + 1))
                {
                    foreach (var block in sibling.FlattenExceptNullBlock().Select(x => x.Block).ToArray())
                    {
                        yield return block;
                    }
                }
            }
        }

        /// <summary>
        /// A plain cast. A node that is not a BlockNode raises InvalidCastException, and null
        /// passes through as null.
        /// </summary>
        public static BlockNode ToBlockNode(this Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA.TreeNodeBase<BlockNode> node)
        {
            return (BlockNode)node;
        }
    }

    /// <summary>
    /// A tree node that pairs a position in the block hierarchy with the block shown there. Block
    /// may be null for empty slots, which the Except-null helpers skip.
    /// </summary>
    public class BlockNode : Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA.TreeNodeBase<BlockNode>
    {
        private AbstractBlock block;
        public AbstractBlock Block
        {
            get
            {
                return this.block;
            }
            set
            {
                this.block = value;
            }
        }
    }
}
