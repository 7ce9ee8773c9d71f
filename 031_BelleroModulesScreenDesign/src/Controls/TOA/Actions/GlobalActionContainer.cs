using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// Represents a global action container block.
    /// </summary>
    public sealed class GlobalActionContainer : AbstractBlock
    {
        private static readonly Brush backgroundBrush;

        private static readonly Brush foregroundBrush;

        /// <summary>
        /// Initializes static members of the <see cref="GlobalActionContainer"/> class.
        /// </summary>
        static GlobalActionContainer()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(GlobalActionContainer),
                new FrameworkPropertyMetadata(typeof(GlobalActionContainer)));

            // Shared blue colour for the global action blocks.
            backgroundBrush = new SolidColorBrush(Color.FromRgb(73, 164, 244));
            foregroundBrush = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalActionContainer"/> class.
        /// </summary>
        public GlobalActionContainer()
        {
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            // The parameter slot at x = 30 matches the 30 offset used in UpdateLayout.
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(30, 20)));
            Width = 125;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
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
            // There is one slot, so every area maps to index 0.
            return 0;
        }

        /// <summary>
        /// Update position.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            // The bottom connector follows the height after layout so stacked blocks stay
            // attached.
            FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(20, Height));
        }

        /// <summary>
        /// Update Layout.
        /// </summary>
        /// <param name="node"><see cref="BlockNode"/>.</param>
        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            // Child 0 is read below, so an empty list keeps the current size.
            if (node.Children.Count == 0)
            {
                return;
            }

            BlockNode param0 = BlockNodeExtensions.ToBlockNode(node.Children[0]);
            // Reset first, so an emptied slot returns the container to 125 by 40.
            Width = 125;
            Height = 40;

            if (param0.Block != null)
            {
                // With a 160 wide global action attached: 40 + 160 = 200, 30 before the block and
                // 10 after it, and 40 + 10 = 50 high.
                Width = 40 + param0.Block.CalcWidth(param0);
                Height = 10 + param0.Block.CalcHeight(param0);
                param0.Block.Left = Left + 30;
                param0.Block.Top = Top + 3;
            }
        }
    }
}
