/*
 * Draws a chainable statement block with one parameter slot, which is held as child 0 of its
 * BlockNode. Top and bottom connectors link it into a vertical chain, and ConnectChild attaches
 * dropped blocks to the Parameter connector only. UpdateLayout grows the block around that child
 * and records the child's width in CanvasWidth. UpdateConnectorArea then keeps the bottom
 * connector at the resulting height.
 */
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// Represents a toggle block.
    /// </summary>
    public sealed class ToggleOperator : AbstractBlock
    {
        /// <summary>
        /// Set by UpdateLayout to the parameter child's width, truncated to int, or to 80 when
        /// there is no parameter block.
        /// </summary>
        public static readonly DependencyProperty CanvasWidthProperty = DependencyProperty.Register(
            "CanvasWidth",
            typeof(int),
            typeof(ToggleOperator),
            new PropertyMetadata(null));

        public static readonly DependencyProperty LeftParameterPointProperty = DependencyProperty.Register(
            "LeftParamPoint",
            typeof(Point?),
            typeof(ToggleOperator),
            new PropertyMetadata(null));

        private static readonly Brush backgroundBrush;

        /// <summary>
        /// Width without a parameter block; UpdateLayout returns to it when child 0 has no block.
        /// </summary>
        private static readonly int baseWidth =140;
        private static readonly Brush foregroundBrush;

        /// <summary>
        /// Initializes static members of the <see cref="ToggleOperator"/> class.
        /// </summary>
        static ToggleOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ToggleOperator),
                new FrameworkPropertyMetadata(typeof(ToggleOperator)));

            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleOperator"/> class.
        /// </summary>
        public ToggleOperator()
        {
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            // The parameter slot's x of 50 matches the offset UpdateLayout uses to place the
            // child.
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(50, 20)));

            Width = ToggleOperator.baseWidth;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        /// <summary>
        /// Gets or sets width of the canvas.
        /// </summary>
        public int CanvasWidth
        {
            get { return (int)GetValue(CanvasWidthProperty); }
            set { SetValue(CanvasWidthProperty, value); }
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
        /// Connect child.
        /// </summary>
        /// <param name="target">Target.</param>
        internal override void ConnectChild(AbstractBlock target)
        {
            // Which is the source connect object?
            Connector sourceConnector = GetSourceConnector(target);
            if (target != null && sourceConnector != null)
            {
                Connector parameterConnector = FindConnector(ConnectAreaId.Parameter);
                if (parameterConnector != null)
                {
                    // There is only one slot, so if AssignConnectedBlocks fails the target is not
                    // attached anywhere else.
                    AssignConnectedBlocks(sourceConnector, target, parameterConnector);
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
            // Only the Parameter area has a child index; any other area yields -1.
            if (areaId == ConnectAreaId.Parameter)
            {
                idx = 0;
            }
            return idx;
        }

        /// <summary>
        /// Update position.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            // Uses the current Height, so it follows the size that UpdateLayout last set.
            FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(20, Height));
        }

        /// <summary>
        /// Update Layout.
        /// </summary>
        /// <param name="node"><see cref="BlockNode"/>.</param>
        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            // Without a child entry the previous size and CanvasWidth are kept.
            if (node.Children.Count == 0)
            {
                return;
            }

            BlockNode param0 = BlockNodeExtensions.ToBlockNode(node.Children[0]);

            // Reset to the bare size, so removing the parameter block shrinks the block back to
            // 140 by 40.
            Width = ToggleOperator.baseWidth;
            Height = 40;
            this.CanvasWidth = 80;
            if (param0.Block != null)
            {
                // The block wraps the child with 60 of width and 10 of height. A child 80 wide and
                // 40 high gives 140 by 50.
                Width = 60 + param0.Block.CalcWidth(param0);
                Height = 10 + param0.Block.CalcHeight(param0);
                param0.Block.Left = Left + 50;
                param0.Block.Top = Top + 3;
                this.CanvasWidth = (int)param0.Block.CalcWidth(param0);
            }
        }

        /// <summary>
        /// Dispose resource.
        /// </summary>
        /// <param name="disposing">Is dispose resource.</param>
        protected override void Dispose(bool disposing)
        {
            // The binding is cleared only on explicit disposal, before base cleanup.
            if (disposing)
            {
                BindingOperations.ClearBinding(this, ToggleOperator.LeftParameterPointProperty);
            }
            base.Dispose(disposing);
        }

    }
}
