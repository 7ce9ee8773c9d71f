using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using Models;

    /// <summary>
    /// "Next / Previous" operator
    /// </summary>
    public sealed class NextPreviousOperator : AbstractBlock
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="NextPreviousOperator"/> class.
        /// </summary>
        static NextPreviousOperator()
        {
            // CanvasWidth is an int property, but its metadata default is null.
            CanvasWidthProperty = DependencyProperty.Register(
                nameof(CanvasWidth),
                typeof(int),
                typeof(NextPreviousOperator),
                new PropertyMetadata(null));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(NextPreviousOperator),
                new FrameworkPropertyMetadata(typeof(NextPreviousOperator)));

            // Unlike the other blocks, these brushes are not frozen here.
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NextPreviousOperator" /> class.
        /// </summary>
        public NextPreviousOperator()
        {
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            // The parameter slot sits inside the block at (30, 20), not on the right edge, because
            // the child is laid out inside this block.
            this.AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(30, 20)));

            this.Width = baseWidth;
            this.Height = 40;

            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Width of Container
        /// </summary>
        public int CanvasWidth
        {
            get => (int)GetValue(CanvasWidthProperty);
            set => SetValue(CanvasWidthProperty, value);
        }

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
            // Only the Parameter area has a child slot; any other area returns -1.
            var result = -1;

            if (areaId == ConnectAreaId.Parameter)
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Update connector area.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            // No null check here; this relies on the Bottom connector added in the constructor.
            this.FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(20, this.Height));
        }

        /// <summary>
        /// Update block size and connector position.
        /// </summary>
        internal override void UpdateLayout(BlockNode node)
        {	//기본 크기
            // Base layout runs first, and the sizes below overwrite any size it set.
            base.UpdateLayout(node);

            // With no child the block keeps its current size and CanvasWidth.
            if (node.Children.Count == 0) return;

            this.Width = baseWidth;
            this.Height = 40;
            // These are the defaults used when the child node has no block.
            this.CanvasWidth = 87;

            var blockNode = node.Children[0].ToBlockNode();
            // blockNode is dereferenced without a null check, unlike the ?. used in
            // ContentChangeOperator.
            if (blockNode.Block != null)
            {
                // The child is wrapped with margins, e.g. a 100x40 child gives Width 220 and
                // Height 50.
                this.Width = 120.0 + blockNode.Block.CalcWidth(blockNode);
                this.Height = 10.0 + blockNode.Block.CalcHeight(blockNode);

                // The child is placed at an offset of (30, 3) inside this block, matching the
                // Parameter connector's x.
                blockNode.Block.Left = this.Left + 30;
                blockNode.Block.Top = this.Top + 3;

                // The inner canvas is 7 units wider than the child, so that child gives 107; the
                // width is truncated to int.
                this.CanvasWidth = (int)blockNode.Block.CalcWidth(blockNode) + 7;
            }
        }

        private const int baseWidth = 200;
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;
        #endregion

        #region Dependency properties

        /// <summary>
        /// Identifies the <see cref="CanvasWidth" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty CanvasWidthProperty;

        #endregion
    }
}
