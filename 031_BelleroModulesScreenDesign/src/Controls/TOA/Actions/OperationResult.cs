/*
 * A statement block with two child slots. The top slot (index 0) accepts only variables and sits
 * at x 77. The lower slot (index 1) accepts blocks passing the NotOperationResultAndIf validator
 * and sits at x 30, y 65. When the variable is wider than 50, the block and the operation area
 * widen by the extra. When the variable is taller than 30, the operation slot moves down by the
 * extra. UpdateLayout places both children and sets the dependency properties the template reads.
 * UpdateConnectorArea then finds this block's node from RootNode and moves the ParameterBottom and
 * Bottom connectors to match the new geometry.
 */
#region Usings

using System.Windows;
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

#endregion

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public sealed class OperationResult : AbstractBlock
    {
        #region Properties

        /// <summary>
        /// The default point (50, 65); layout moves it to (50, OperationParameterTop).
        /// </summary>
        public static readonly DependencyProperty ConnectorCenterProperty =
            DependencyProperty.Register(nameof(ConnectorCenter), typeof(Point), typeof(OperationResult), new PropertyMetadata(new Point(DefaultParamWidth, connectPointY)));

        public static readonly DependencyProperty OperationParameterHeightProperty =
            DependencyProperty.Register(nameof(OperationParameterHeight), typeof(double), typeof(OperationResult), new PropertyMetadata(DefaultParamHeight));

        public static readonly DependencyProperty OperationParameterLeftProperty =
          DependencyProperty.Register(nameof(OperationParameterLeft), typeof(double), typeof(OperationResult), new PropertyMetadata(DefaultOperationLeft));

        public static readonly DependencyProperty OperationParameterTopProperty =
          DependencyProperty.Register(nameof(OperationParameterTop), typeof(double), typeof(OperationResult), new PropertyMetadata(connectPointY));

        public static readonly DependencyProperty OperationParameterWidthProperty =
            DependencyProperty.Register(nameof(OperationParameterWidth), typeof(double), typeof(OperationResult),
                new PropertyMetadata(DefaultOperationParamWidth));

        public static readonly DependencyProperty TopHeightProperty =
            DependencyProperty.Register(nameof(TopHeight), typeof(double), typeof(OperationResult),
                new PropertyMetadata(DefaultTopHeight));

        public static readonly DependencyProperty VariableParameterWidthProperty =
           DependencyProperty.Register(nameof(VariableParameterWidth), typeof(double), typeof(OperationResult),
               new PropertyMetadata(DefaultParamWidth));

        #region Constants

        /// <summary>
        /// connectPoint is the x of the variable connector and slot. connectPointY is the default y
        /// of the operation slot and its connector.
        /// </summary>
        private const double connectPoint = 77;
        private const double connectPointY = 65;
        private const double DefaultChildY = 40;
        private const double DefaultOperationLeft = 30;
        private const double DefaultOperationParamWidth = 150;
        private const double DefaultParamHeight = 30;
        private const double DefaultParamWidth = 50;
        private const double DefaultTopHeight = 40;
        #endregion

        private static readonly Brush backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
        /// <summary>
        /// With default 30-high children, GetHeight gives (110 - 60) + 30 + 30 = 110, so an empty
        /// block keeps this height.
        /// </summary>
        private static readonly int baseHeight = 110;
        private static readonly int baseWidth = 170;
        private static readonly Brush foregroundBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Index of the operation child in node.Children; the variable is at index 0.
        /// </summary>
        private static readonly int OperationParamId = 1;
        private static readonly int VariableParamId = 0;

        public Point ConnectorCenter
        {
            get => (Point)this.GetValue(ConnectorCenterProperty);
            set => this.SetValue(ConnectorCenterProperty, value);
        }

        public double OperationParameterHeight
        {
            get => (double)this.GetValue(OperationParameterHeightProperty);
            set => this.SetValue(OperationParameterHeightProperty, value);
        }

        public double OperationParameterLeft
        {
            get => (double)this.GetValue(OperationParameterLeftProperty);
            set => this.SetValue(OperationParameterLeftProperty, value);
        }

        public double OperationParameterTop
        {
            get => (double)this.GetValue(OperationParameterTopProperty);
            set => this.SetValue(OperationParameterTopProperty, value);
        }

        public double OperationParameterWidth
        {
            get => (double)this.GetValue(OperationParameterWidthProperty);
            set => this.SetValue(OperationParameterWidthProperty, value);
        }

        public double TopHeight
        {
            get => (double)this.GetValue(TopHeightProperty);
            set => this.SetValue(TopHeightProperty, value);
        }

        public double VariableParameterWidth
        {
            get => (double)this.GetValue(VariableParameterWidthProperty);
            set => this.SetValue(VariableParameterWidthProperty, value);
        }

        protected override Brush BackgroundBrush => backgroundBrush;
        protected override Brush ForegroundBrush => foregroundBrush;

        #endregion 

        #region Constructors

        static OperationResult()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(OperationResult),
                new FrameworkPropertyMetadata(typeof(OperationResult)));
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public OperationResult()
        {
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            // Starts at the base height; UpdateConnectorArea later moves it to the current Height.
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, baseHeight)));
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(connectPoint, 20), BlockValidator.OnlyVariableValidator));
            AddConnector(new Connector(ConnectAreaId.ParameterBottom, true, new Point(42, connectPointY), BlockValidator.NotOperationResultAndIf));
            this.Width = baseWidth;
            this.Height = baseHeight;
            this.Fill = BackgroundBrush;
            this.Foreground = ForegroundBrush;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs two independent checks, so the same target can be linked to both slots. A connector
        /// from GetSourceConnector links to the Parameter slot. A Top connector links to the
        /// ParameterBottom slot. A null target links nothing.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            Connector lhsSourceConnector = GetSourceConnector(target);
            Connector targetTopConnector = target?.FindConnector(ConnectAreaId.Top);

            if (target != null)
            {
                if (lhsSourceConnector != null)
                {
                    Connector rightConnector = this.FindConnector(ConnectAreaId.Parameter);
                    if (rightConnector != null)
                    {
                        AssignConnectedBlocks(lhsSourceConnector, target, rightConnector);
                    }
                }

                if (targetTopConnector  != null)
                {
                    Connector computedBlockConnector = this.FindConnector(ConnectAreaId.ParameterBottom);
                    if (computedBlockConnector != null)
                    {
                        AssignConnectedBlocks(targetTopConnector, target, computedBlockConnector);
                    }
                }
            }
        }

        /// <summary>
        /// Parameter maps to the variable index 0; every other area id maps to the operation index
        /// 1.
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            int indexValue = 0;
            if (areaId == ConnectAreaId.Parameter)
            {
                indexValue = VariableParamId;
            }
            else 
            {
                indexValue = OperationParamId;
            }
            return indexValue;
        }

        internal override void UpdateConnectorArea()
        {
            // The block's own node is looked up from the root; a null result leaves the connector
            // y at 65.
            var cParentNode = BlockNodeExtensions.FindNodeFromBlock(this.RootNode, this);

            var topNewPos = GetVerticalConnectorPosition(cParentNode, 0);

            var topConnector = this.FindConnector(ConnectAreaId.ParameterBottom);
            topConnector?.UpdatePosition(new Point(42, topNewPos));

            var bottomConnector = FindConnector(ConnectAreaId.Bottom);
            // baseWidth - 150 is 20, the same x the constructor uses; only y follows the current
            // Height.
            bottomConnector?.UpdatePosition(new Point(baseWidth - 150, this.Height));
        }

        internal override void UpdateLayout(BlockNode node)
        {
            // Both slots must exist in the node; otherwise the previous layout is kept unchanged.
            if (node.Children.Count < 2)
            {
                return;
            }
            this.Width = baseWidth;
            // Resetting Height here matters: GetHeight subtracts 60 from this.Height. Without the
            // reset, each pass would build on the last result.
            this.Height = baseHeight;
            VariableParameterWidth = DefaultParamWidth;
            OperationParameterWidth = DefaultOperationParamWidth;
            TopHeight = DefaultTopHeight;

            var parameterOperatorNode = node.Children[VariableParamId].ToBlockNode();
            if (parameterOperatorNode?.Block != null)
            {
                parameterOperatorNode.Block.Left = this.Left + connectPoint;
                parameterOperatorNode.Block.Top = this.Top + 5;
                // The cast truncates, so a width of 90.7 is stored as 90.
                VariableParameterWidth =(int) parameterOperatorNode.Block.CalcWidth(parameterOperatorNode);

                double variableHeight = parameterOperatorNode.Block.CalcHeight(parameterOperatorNode);
                // Only height above 30 counts. For example, a 45-high variable gives an extra 15,
                // so TopHeight is 55 and OperationParameterTop is 80.
                double extraVHeight = variableHeight < DefaultParamHeight ? 0 : variableHeight - DefaultParamHeight;

                TopHeight = DefaultTopHeight + extraVHeight;

                // A 90-wide variable gives an extra 40, so OperationParameterWidth becomes 190.
                double extraHWidth = VariableParameterWidth - DefaultParamWidth;
                OperationParameterWidth = extraHWidth + DefaultOperationParamWidth;

                OperationParameterTop = connectPointY + extraVHeight;

                ConnectorCenter = new Point(DefaultParamWidth, OperationParameterTop) ;
            }

            var operatorNode = node.Children[OperationParamId].ToBlockNode();
            if (operatorNode?.Block != null)
            {
                operatorNode.Block.Left = this.Left + DefaultOperationLeft;
                // Uses the same 65 + extra-height rule as the connector, so the child sits on
                // ParameterBottom.
                operatorNode.Block.Top = this.GetVerticalConnectorPosition(node) + this.Top ;

                OperationParameterHeight = (int)operatorNode.Block.CalcHeight(operatorNode);}

            // These run after the resets and the child placement, so they reflect the current
            // children.
            this.Width = GetWidth(node) ;
            this.Height = GetHeight(node);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Example: a 45-high variable and a 70-high operation give 50 + 45 + 70 = 165. With fewer
        /// than two children, both default to 30.
        /// </summary>
        private double GetHeight(BlockNode node = null)
        {
            double enclosingParentHeight = this.Height - ( DefaultParamHeight + DefaultParamHeight);

            double variableHeight = DefaultParamHeight;
            double operationHeight = DefaultParamHeight;
            if (node!= null && node.Children.Count > 1)
            {
                var pVNode = node.Children[VariableParamId].ToBlockNode();
                if (pVNode?.Block != null)
                {
                    variableHeight = pVNode.Block.CalcHeight(pVNode);
                }

                var pONode = node.Children[OperationParamId].ToBlockNode();
                if (pONode?.Block != null)
                {
                    operationHeight = pONode.Block.CalcHeight(pONode);
                }
            } 
            return enclosingParentHeight + variableHeight + operationHeight;
        }


        /// <summary>
        /// The offset is added to the base y of 65 before the variable's extra height.
        /// </summary>
        private double GetVerticalConnectorPosition(BlockNode node, double offset = 0)
        {
            double variableHeight = 0;

            double defaultY = connectPointY + offset;
            if (node!= null && node.Children.Count > 1)
            {
                var parameterHNode = node.Children[VariableParamId].ToBlockNode();

                // Only the variable's height above 30 moves the connector down. A shorter variable
                // leaves it in place.
                variableHeight += parameterHNode.Block != null ? System.Math.Max(0, parameterHNode.Block.CalcHeight(parameterHNode) - DefaultParamHeight) : 0;
            }

            return defaultY + variableHeight;
        }

        /// <summary>
        /// The block is widened or narrowed by the variable's difference from 50. A 90-wide
        /// variable gives 210; a 30-wide one gives 150.
        /// </summary>
        private double GetWidth(BlockNode node)
        {
            double variableWidth = DefaultParamWidth;
            if (node!= null && node.Children.Count > 1)
            {
                var pVNode = node.Children[VariableParamId].ToBlockNode();
                if (pVNode?.Block != null)
                {
                    variableWidth = pVNode.Block.CalcWidth(pVNode); 
                }
            }
            double extraHWidth = variableWidth - DefaultParamWidth; 
            return baseWidth + extraHWidth;
        }

        #endregion
    }
}
