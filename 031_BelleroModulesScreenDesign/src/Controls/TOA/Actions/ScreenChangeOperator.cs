using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using Models;

    /// <summary>
    /// It is responsible for Changing the Screen.
    /// </summary>
    public sealed class ScreenChangeOperator : AbstractBlock
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="ScreenChangeOperator"/> class.
        /// </summary>
        static ScreenChangeOperator()
        {
            // Routes template lookup to this block's own style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ScreenChangeOperator),
                new FrameworkPropertyMetadata(typeof(ScreenChangeOperator)));

            var backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            // Freezing makes the brush read-only so one static instance serves every block.
            if (backgroundBrush.CanFreeze)
            {
                backgroundBrush.Freeze();
            }

            ScreenChangeOperator.backgroundBrush = backgroundBrush;

            var foregroundBrush = new SolidColorBrush(Colors.White);
            if (foregroundBrush.CanFreeze)
            {
                foregroundBrush.Freeze();
            }

            ScreenChangeOperator.foregroundBrush = foregroundBrush;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenChangeOperator"/> class.
        /// </summary>
        public ScreenChangeOperator()
        {
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            // The parameter slot starts at the right edge (BaseWidth, 20); NoConditionValidator
            // limits which blocks may attach.
            this.AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(BaseWidth, 20), BlockValidator.NoConditionValidator));

            this.Width = BaseWidth;
            this.Height = 40;

            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }

        #endregion

        #region Properties

        /// <summary>
        /// ConnectorOperator's backgroud color
        /// </summary>
        protected override Brush BackgroundBrush => backgroundBrush;

        /// <summary>
        /// ConnectorOperator's text color
        /// </summary>
        protected override Brush ForegroundBrush => foregroundBrush;

        #endregion

        #region Methods

        /// <summary>
        /// Set the <paramref name="target"/>'s parent connect point.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            // Only the Parameter connector accepts children; without it the call does nothing.
            var sourceConnector = GetSourceConnector(target);
            if (target != null && sourceConnector != null)
            {
                var connector = FindConnector(ConnectAreaId.Parameter);
                if (connector != null) AssignConnectedBlocks(sourceConnector, target, connector);
            }
        }

        /// <summary>
        /// return index of child place holder that corresponds to the specified connect area id.
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            // Only one child slot exists, so every area id maps to index 0.
            return 0;
        }

        /// <summary>
        /// Update connector area.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            // Connectors follow the current size, so this must run after a layout change.
            this.FindConnector(ConnectAreaId.Bottom)?.UpdatePosition(new Point(20, this.Height));
            this.FindConnector(ConnectAreaId.Parameter)?.UpdatePosition(new Point(this.Width, 20));
        }

        /// <summary>
        /// Update block size and connector position recursively according to update order.
        /// </summary>
        internal override void UpdateLayout(BlockNode node)
        {
            // With no attached parameter the current size is kept as-is.
            if (node.Children.Count < 1) return;
            var blockNode = node.Children[0].ToBlockNode();

            //기본 크기
            this.Width = BaseWidth;
            // Sizing restarts from 160x40 each pass so the block can shrink after a taller
            // parameter is removed.
            this.Height = 40;

            if (blockNode?.Block != null)
            {
                // The parameter block is placed flush against the right edge, top-aligned.
                blockNode.Block.Left = this.Left + this.Width;
                blockNode.Block.Top = this.Top;

                // Heights are matched both ways: a shorter parameter is stretched to 40, a taller
                // one, e.g. 60, makes this block 60 high.
                if (this.Height > blockNode.Block.CalcHeight(blockNode))
                {
                    blockNode.Block.Height = this.Height;
                }
                else
                {
                    this.Height = blockNode.Block.CalcHeight(blockNode);
                }
            }
        }

        private const int BaseWidth = 160;
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;
        #endregion
    }
}
