using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using Models;

    /// <summary>
    /// It is responsible for Changing the Page.
    /// </summary>
    public sealed class ContentChangeOperator : AbstractBlock
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="ContentChangeOperator"/> class.
        /// </summary>
        static ContentChangeOperator()
        {
            // Points the default style key at this type so WPF picks up the template declared for
            // ContentChangeOperator instead of the base block's template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ContentChangeOperator),
                new FrameworkPropertyMetadata(typeof(ContentChangeOperator)));

            var backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            // A frozen brush is read-only, so one static instance can be shared by every block of
            // this type without per-instance copies.
            if (backgroundBrush.CanFreeze)
            {
                backgroundBrush.Freeze();
            }

            ContentChangeOperator.backgroundBrush = backgroundBrush;

            var foregroundBrush = new SolidColorBrush(Colors.White);
            if (foregroundBrush.CanFreeze)
            {
                foregroundBrush.Freeze();
            }

            ContentChangeOperator.foregroundBrush = foregroundBrush;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentChangeOperator"/> class.
        /// </summary>
        public ContentChangeOperator()
        {
            // Top is the incoming link, Bottom the outgoing one; both sit 20 units in from the
            // left edge so stacked blocks line up vertically.
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            // The parameter slot sits on the right edge at mid-height of the 160x40 base shape;
            // NoConditionValidator limits which blocks may attach there.
            this.AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(160, 20), BlockValidator.NoConditionValidator));

            this.Width = baseWidth;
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
            // Only the Parameter connector accepts children; if the block has no Parameter
            // connector the call does nothing.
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
            // Connectors follow the current size, so this must run after Width and Height change
            // or links would point at stale positions.
            FindConnector(ConnectAreaId.Bottom)?.UpdatePosition(new Point(20, Height));
            FindConnector(ConnectAreaId.Parameter)?.UpdatePosition(new Point(Width, 20));
        }

        /// <summary>
        /// Update block size and connector position recursively according to update order.
        /// </summary>
        internal override void UpdateLayout(BlockNode node)
        {
            // With no attached parameter block the current size is kept, so it is not reset to the
            // base size.
            if (node.Children.Count < 1) return;
            var blockNode = node.Children[0].ToBlockNode();

            //기본 크기
            this.Width = baseWidth;
            // Sizing restarts from the base 160x40 each pass so the block can shrink again after a
            // taller parameter is removed.
            this.Height = 40;

            if (blockNode?.Block != null)
            {
                // The parameter block is placed directly against the right edge, top-aligned with
                // this block.
                blockNode.Block.Left = this.Left + this.Width;
                blockNode.Block.Top = this.Top;

                // Heights are matched both ways: a shorter parameter is stretched to 40, a taller
                // one makes this block grow, e.g. a 60-high parameter gives Height 60.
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
        #endregion
        private const int baseWidth = 160;
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;
    }
}
