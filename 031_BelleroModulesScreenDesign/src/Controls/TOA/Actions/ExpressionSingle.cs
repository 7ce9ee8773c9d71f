/*
 * Defines a unary expression block. Its left Parameter connector plugs it into a host, and its
 * single child attaches at the Action connector, 65 units from the left. Layout runs through
 * UpdateLayout: the child is placed inside the block and the block grows to fit it. Width is the
 * fixed 70-unit part plus the child's width, and height is at least the child's height plus 10.
 * ParameterWidth follows the child's width for display. Dispose clears the bindings on both
 * dependency properties.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 単項演算子（式)。
    /// </summary>
    public sealed class ExpressionSingle : AbstractBlock
    {
        public static readonly DependencyProperty ExpressionTypeProperty =
            DependencyProperty.Register("ExpressionType", typeof(string), typeof(ExpressionSingle), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ParameterWidthProperty =
            DependencyProperty.Register("ParameterWidth", typeof(double), typeof(ExpressionSingle), new PropertyMetadata(DefaultParameterWidth));

        private static readonly Brush backgroundBrush = new SolidColorBrush(Color.FromRgb(0x5b, 0x80, 0xa5));

        private static readonly int baseWidth = 120;

        private static readonly Brush foregroundBrush = new SolidColorBrush(Colors.White);

        /// <summary>
        /// Index in node.Children of the single child slot; every connect area maps to it.
        /// </summary>
        private static readonly int ParamId = 0;

        /// <summary>
        /// X offset shared by the Action connector and the child's left edge, so the child sits
        /// exactly at the connector.
        /// </summary>
        private const double rightConnectPoint = 65;

        /// <summary>
        /// Slot width used when no child block is present; it is also subtracted from baseWidth to
        /// get the fixed part of the width (120 - 50 = 70).
        /// </summary>
        private static double DefaultParameterWidth = 50;

        static ExpressionSingle()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpressionSingle), new FrameworkPropertyMetadata(typeof(ExpressionSingle)));
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public ExpressionSingle()
        {
            this.AddConnector(new Connector(ConnectAreaId.Parameter, true, new Point(0, 20)));
            // Children plugged in here are checked by BlockValidator.NoConditionValidator.
            this.AddConnector(new Connector(ConnectAreaId.Action, false, new Point(rightConnectPoint, 20), BlockValidator.NoConditionValidator));
            this.Width = baseWidth;

            this.Height = 40;
            this.ParameterWidth = DefaultParameterWidth;
            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }

        public string ExpressionType
        {
            get { return (string)GetValue(ExpressionTypeProperty); }
            set { SetValue(ExpressionTypeProperty, value); }
        }

        public double ParameterWidth
        {
            get { return (double)GetValue(ParameterWidthProperty); }
            set { SetValue(ParameterWidthProperty, value); }
        }

        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        /// <summary>
        /// Hosts call this to size the block; the result depends on the current Height as well as
        /// the child, because GetHeight never returns less than Height.
        /// </summary>
        internal override double CalcHeight(BlockNode node)
        {
            return this.GetHeight(node);
        }

        internal override double CalcWidth(BlockNode node)
        {
            return this.GetWidth(node);
        }

        /// <summary>
        /// When GetSourceConnector finds no connector for the target, nothing is attached.
        /// Otherwise the target goes to the Action connector, the only child connector this block
        /// has.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            var sourceConnector = this.GetSourceConnector(target);
            if (target == null || sourceConnector == null)
            {
                return;
            }

            var destinationConnector = this.FindConnector(ConnectAreaId.Action);
            if (destinationConnector == null)
            {
                return;
            }

            this.AssignConnectedBlocks(sourceConnector, target, destinationConnector);
        }

        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            return ParamId;
        }

        /// <summary>
        /// Base layout runs first. With no child slots the size is left unchanged. For a child 90
        /// wide and 50 high the result is Width 70 + 90 = 160 and Height max(Height, 60).
        /// </summary>
        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            if (node.Children.Count == 0)
            {
                return;
            }

            // Resetting first means an empty slot falls back to the default width instead of
            // keeping the last child's width.
            this.ParameterWidth = DefaultParameterWidth;

            var paramNode = node.Children[ParamId].ToBlockNode();
            if (paramNode.Block != null)
            {
                this.ParameterWidth = paramNode.Block.CalcWidth(paramNode);

                // The 5-unit top offset pairs with the +10 in GetHeight, leaving 5 units of margin
                // above and below the child.
                paramNode.Block.Top = this.Top + 5;
                paramNode.Block.Left = this.Left + rightConnectPoint;
            }

            this.Width = this.GetWidth(node);
            this.Height = this.GetHeight(node);
        }

        /// <summary>
        /// Bindings are cleared only on the managed-dispose path, before the base class releases
        /// its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BindingOperations.ClearBinding(this, ParameterWidthProperty);
                BindingOperations.ClearBinding(this, ExpressionTypeProperty);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Precondition: a non-null node must have at least one child, because slot 0 is indexed
        /// without a count check. With a null node the current Height is returned unchanged.
        /// </summary>
        private double GetHeight(BlockNode node = null)
        {
            var height = this.Height;

            if (node != null)
            {
                var paramNode = node.Children[ParamId].ToBlockNode();
                if (paramNode.Block != null)
                {
                    var paramHeight = paramNode.Block.CalcHeight(paramNode) + 10;
                    height = height < paramHeight ? paramHeight : height;
                }
            }

            return height;
        }

        /// <summary>
        /// Example: a child whose CalcWidth is 90 gives 70 + 90 = 160. An empty slot or a null node
        /// gives 70 + 50 = 120, which equals baseWidth.
        /// </summary>
        private double GetWidth(BlockNode node)
        {
            var baseBlockWidth = baseWidth - DefaultParameterWidth;
            var paramWidth = DefaultParameterWidth;
            if (node != null)
            {
                var paramNode = node.Children[ParamId].ToBlockNode();
                if (paramNode.Block != null)
                {
                    paramWidth = paramNode.Block.CalcWidth(paramNode);
                }
            }

            return baseBlockWidth + paramWidth;
        }
    }
}
