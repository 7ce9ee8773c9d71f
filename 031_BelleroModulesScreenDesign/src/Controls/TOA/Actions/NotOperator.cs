/*
 * A Not-operator block with a connector on its left edge and one right-hand slot that takes a
 * block passing the ConditionOrVariable validator. The block grows with whatever sits in that
 * slot. ConnectChild links a target to the slot, and GetIndexOfChildPlaceHolder maps the slot to
 * child index 0. UpdateLayout then places the child at a fixed offset inside the block and
 * recomputes width and height. It uses the same helpers that CalcWidth and CalcHeight give to
 * parent blocks, so the sizes parents see match the sizes this block sets on itself.
 */
#region Usings

using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

#endregion

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public sealed class NotOperator : AbstractBlock
    {
        #region Properties

        /// <summary>
        /// Width of the right-hand slot. The constructor and every layout pass with a child start
        /// it at DefaultParameterWidth, then replace it with the child's computed width.
        /// </summary>
        public static readonly DependencyProperty RhsParameterWidthProperty =
            DependencyProperty.Register(nameof(RhsParameterWidth), typeof(double), typeof(NotOperator),
                new PropertyMetadata(DefaultParameterWidth));

        public static readonly DependencyProperty SelectedOperatorTypeProperty =
            
            DependencyProperty.Register(nameof(SelectedOperatorType), typeof(string), typeof(NotOperator), 
                new PropertyMetadata(string.Empty));

        private static readonly Brush backgroundBrush = new SolidColorBrush(Color.FromRgb(73, 164, 244));
        /// <summary>
        /// The x offset used both for the right-hand connector and for placing the child's Left, so
        /// the child lines up with the connector.
        /// </summary>
        private const double rightConnectPoint = 101;
        /// <summary>
        /// The width with an empty slot. GetWidth keeps 170 - 50 = 120 of it fixed and adds the
        /// slot width.
        /// </summary>
        private static readonly int baseWidth = 170;
        private static readonly Brush foregroundBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Position of the single slot in the node's Children list.
        /// </summary>
        private static readonly int RhsParamId = 0;
        private static double DefaultParameterWidth = 50;

        public double RhsParameterWidth
        {
            get => (double)this.GetValue(RhsParameterWidthProperty);
            set => this.SetValue(RhsParameterWidthProperty, value);
        }

        public string SelectedOperatorType
        {
            get => (string)this.GetValue(SelectedOperatorTypeProperty);
            set => this.SetValue(SelectedOperatorTypeProperty, value);
        }

        protected override Brush BackgroundBrush => backgroundBrush;
        protected override Brush ForegroundBrush => foregroundBrush;

        #endregion

        #region Constructors

        static NotOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NotOperator),
                new FrameworkPropertyMetadata(typeof(NotOperator)));
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public NotOperator()
        {
            // The left connector sits at the block's left edge, halfway down the 40-unit height.
            AddConnector(new Connector(ConnectAreaId.Parameter, true, new Point(0, 20)));
            // The right-hand connector accepts only blocks that the ConditionOrVariable validator
            // allows.
            AddConnector(new Connector(ConnectAreaId.RHSParameter, false, new Point(rightConnectPoint, 20), BlockValidator.ConditionOrVariable));
            this.Width = baseWidth;
            this.Height = 40;
            RhsParameterWidth = DefaultParameterWidth;
            this.Fill = BackgroundBrush;
            this.Foreground = ForegroundBrush;

        }
        #endregion

        #region Methods

        internal override double CalcHeight(BlockNode node)
        {
            return GetHeight(node);
        }

        internal override double CalcWidth(BlockNode node)
        {
            return GetWidth(node);
        }

        /// <summary>
        /// Links only when the target is non-null, GetSourceConnector finds a connector on it, and
        /// this block has its RHSParameter connector. Otherwise the call does nothing.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            Connector sourceConnector = GetSourceConnector(target);
            if (target != null && sourceConnector != null)
            {
                Connector rightConnector = this.FindConnector(ConnectAreaId.RHSParameter);
                if (rightConnector != null)
                {
                    AssignConnectedBlocks(sourceConnector, target, rightConnector);
                }
            }
        }

        /// <summary>
        /// The block has one slot, so every area id maps to index 0.
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            return RhsParamId;
        }

        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            // With no children, the width and height from the last pass are kept as they are.
            if (node.Children.Count==0)
            {
                return;
            }

            // Resetting first lets an emptied slot shrink back to the default width.
            RhsParameterWidth = DefaultParameterWidth;

            var operatorNode = node.Children[RhsParamId].ToBlockNode();
            if (operatorNode.Block != null)
            {
                RhsParameterWidth = operatorNode.Block.CalcWidth(operatorNode);
                operatorNode.Block.Top = this.Top + 5;
                operatorNode.Block.Left = this.Left + rightConnectPoint;
            }
            // For example, a child 80 wide gives 120 + 80 = 200.
            this.Width = GetWidth(node);
            this.Height = GetHeight(node);
        }

        #endregion

        #region Helpers

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                BindingOperations.ClearBinding(this, RhsParameterWidthProperty);
                BindingOperations.ClearBinding(this, SelectedOperatorTypeProperty);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The result is the larger of the current Height and the child's height plus 10, which
        /// leaves 5 above the child (matching its Top offset) and 5 below. A 50-high child gives
        /// 60; a 20-high child leaves 40. Because it starts from this.Height, the result never
        /// falls below the current height.
        /// </summary>
        private double GetHeight(BlockNode node = null)
        {
            double height = this.Height;
            if (node!= null)
            {
                var rhsNode = node.Children[RhsParamId].ToBlockNode(); 
                if (rhsNode.Block != null)
                {
                    double rhsHeight = rhsNode.Block.CalcHeight(rhsNode) + 10;
                    height = height < rhsHeight ? rhsHeight : height;
                }
            }
            return height;
        }
        private double GetWidth(BlockNode node)
        {
            // The part of the block outside the slot, 120, stays constant.
            double constantFillWidth = baseWidth - DefaultParameterWidth;

            double rhsWidth = DefaultParameterWidth;
            if (node != null)
            {
                var rhsNode = node.Children[RhsParamId].ToBlockNode();
                if (rhsNode.Block != null)
                {
                    rhsWidth = rhsNode.Block.CalcWidth(rhsNode);
                }
            }

            return constantFillWidth + rhsWidth;
        }

        #endregion
    }
}
