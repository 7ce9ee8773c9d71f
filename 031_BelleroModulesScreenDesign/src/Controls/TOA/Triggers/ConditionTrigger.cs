/*
 * Defines a trigger block with three parameter slots: an expression-or-variable slot across the
 * top (child index 1) and two constant-only slots side by side below it (indices 2 and 3).
 * UpdateLayout resets the block to 460 by 90 and places each connected child. It grows the top row
 * by the variable's extra height and shifts the right slot by the left child's extra width. It
 * then recomputes Width and Height from the children before the shared trigger layout runs.
 * UpdateConnectorArea applies the same offsets to the connectors, so the two must stay in step
 * when the geometry changes.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    using System.Linq;
    using System.Windows;

    using Models;

    /// <summary>
    /// Represents a condition trigger block.
    /// </summary>
    public sealed class ConditionTrigger : AbstractTriggerBlock
    {
        #region Fields

        /// <summary>
        /// Holds the left child's truncated width. The default of 50 matches defaultParamWidth, the
        /// width that the right-slot shift and the total width are measured against.
        /// </summary>
        public static readonly DependencyProperty LeftParameterWidthProperty = DependencyProperty.Register(
            "LeftParameterWidth",
            typeof(double),
            typeof(ConditionTrigger),
                new PropertyMetadata(defaultParamWidth));

        /// <summary>
        /// Holds the right child's truncated width, defaulting to 50.
        /// </summary>
        public static readonly DependencyProperty RightParameterWidthProperty = DependencyProperty.Register(
            "RrightParameterWidth",
            typeof(double),
            typeof(ConditionTrigger),
                new PropertyMetadata(defaultParamWidth));

        /// <summary>
        /// The height of the top row, 40 by default. UpdateLayout raises it by however much the
        /// variable child exceeds 30, and the lower children are placed just below it.
        /// </summary>
        public static readonly DependencyProperty TopHeightProperty = DependencyProperty.Register(
            "TopHeight",
            typeof(double),
            typeof(ConditionTrigger),
                new PropertyMetadata(40d));

        public static readonly DependencyProperty VariableParameterWidthProperty =
                    DependencyProperty.Register("VariableParameterWidth",
                    typeof(double),
                    typeof(ConditionTrigger),
                    new PropertyMetadata(defaultParamWidth));

        /// <summary>
        /// The variable child sits at x 78, and the two lower connectors start at y 60 with x 14
        /// and 265. The values 30 and 50 are the default child height and width that size changes
        /// are measured against.
        /// </summary>
        private const double connectPoint = 78d;
        private const double connectPointY = 60d;
        private const double defaultChildY = 40d;
        private const double defaultParamHeight = 30d;
        private const double defaultParamWidth = 50d;
        private const double defaultTopHeight = 40d;
        private const double leftConnectPoint = 14d;
        private const double rightConnectPoint = 265d;
        private static readonly int baseHeight;
        private static readonly int baseWidth;
        /// <summary>
        /// The child index for each slot. Index 0 is the one the base UpdateLayout reads for a
        /// WhenDo.
        /// </summary>
        private static readonly int LhsParamId;
        private static readonly int RhsParamId;
        private static readonly int VariableParamId;

        #endregion Fields

        #region Constructors

        static ConditionTrigger()
        {
            baseHeight = 90;
            baseWidth = 460;
            LhsParamId = 2;
            RhsParamId = 3;
            VariableParamId = 1;

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ConditionTrigger), new FrameworkPropertyMetadata(typeof(ConditionTrigger)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionTrigger"/> class.
        /// </summary>
        public ConditionTrigger()
        {
            // The bottom connector starts at the base height; the three slot connectors carry the
            // validators that restrict what may connect to them.
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, baseHeight)));
            this.AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(connectPoint, 20), BlockValidator.ExpressionOrVariable));
            this.AddConnector(new Connector(ConnectAreaId.LeftHandSide, false, new Point(leftConnectPoint, connectPointY), BlockValidator.OnlyConstantValidator));
            this.AddConnector(new Connector(ConnectAreaId.RightHandSide, false, new Point(rightConnectPoint, connectPointY), BlockValidator.OnlyConstantValidator));
            this.Width = baseWidth;
            this.Height = baseHeight;
            this.Fill = BackgroundBrush;
            this.Foreground = ForegroundBrush;
        }

        #endregion Constructors

        #region Properties

        public double LeftParameterWidth
        {
            get
            {
                return (double)GetValue(LeftParameterWidthProperty);
            }
            set
            {
                SetValue(LeftParameterWidthProperty, value);
            }
        }

        public double RightParameterWidth
        {
            get
            {
                return (double)GetValue(RightParameterWidthProperty);
            }
            set
            {
                SetValue(RightParameterWidthProperty, value);
            }
        }

        public double TopHeight
        {
            get
            {
                return (double)GetValue(TopHeightProperty);
            }
            set
            {
                SetValue(TopHeightProperty, value);
            }
        }

        public double VariableParameterWidth
        {
            get
            {
                return (double)GetValue(VariableParameterWidthProperty);
            }
            set
            {
                SetValue(VariableParameterWidthProperty, value);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Tries the slots in the order Parameter, LHS, RHS, moving on only when
        /// AssignConnectedBlocks returns false. For example, a block that the Parameter slot
        /// rejects is offered to LHS and then to RHS. If there is no Parameter connector, nothing
        /// is tried.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            var sourceConnector = GetSourceConnector(target);
            if (target != null && sourceConnector != null)
            {
                var connector = FindConnector(ConnectAreaId.Parameter);
                if (connector != null && !AssignConnectedBlocks(sourceConnector, target, connector))
                {
                    // Try with LHS connector
                    connector = FindConnector(ConnectAreaId.LeftHandSide);
                    if (connector != null && !AssignConnectedBlocks(sourceConnector, target, connector))
                    {
                        // Try with RHS connector
                        connector = FindConnector(ConnectAreaId.RightHandSide);
                        if (connector != null)
                        {
                            AssignConnectedBlocks(sourceConnector, target, connector);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parameter maps to 1 and LeftHandSide to 2. Every other area, Bottom included, maps to 3.
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            var index = 0;
            if (areaId == ConnectAreaId.Parameter)
            {
                index = VariableParamId;
            }
            else if (areaId == ConnectAreaId.LeftHandSide)
            {
                index = LhsParamId;
            }
            else
            {
                index = RhsParamId;
            }

            return index;
        }

        internal override void UpdateConnectorArea()
        {
            // Both positions are computed from this block's own node, found through RootNode. A
            // null node leaves the defaults of 60 and 265.
            double y = this.GetVerticalConnectorPosition(this.RootNode.FindNodeFromBlock(this), 0);
            double x_r = this.GetRhsParamPositionX(this.RootNode.FindNodeFromBlock(this));

            var lhsConn = FindConnector(ConnectAreaId.LeftHandSide);
            var rhsConn = FindConnector(ConnectAreaId.RightHandSide);
            // Missing connectors are skipped, and the Parameter connector keeps its constructor
            // position.
            lhsConn?.UpdatePosition(new Point(leftConnectPoint, y));
            rhsConn?.UpdatePosition(new Point(x_r, y));
            // The bottom connector tracks Height and ignores the comment state.
            FindConnector(ConnectAreaId.Bottom)?.UpdatePosition(new Point(20, this.Height));
        }

        internal override void UpdateLayout(BlockNode node)
        {
            // Needs all four child slots, indices 0 to 3. Otherwise the block keeps its current
            // size and the base layout is skipped.
            if (node.Children.Count < 4)
            {
                return;
            }
            // Resetting first matters: GetHeight subtracts 60 from the current Height, so it
            // relies on Height being 90 here.
            this.Width = baseWidth;
            this.Height = baseHeight;
            this.VariableParameterWidth = defaultParamWidth;
            this.LeftParameterWidth = defaultParamWidth;
            this.RightParameterWidth = defaultParamWidth;
            this.TopHeight = 40;

            var variable = node.Children[VariableParamId].ToBlockNode();
            if (variable?.Block != null)
            {
                variable.Block.Left = this.Left + connectPoint;
                variable.Block.Top = this.Top + 5;
                this.VariableParameterWidth = (int)variable.Block.CalcWidth(variable);

                var height = variable.Block.CalcHeight(variable);
                // For example, a variable 50 tall gives a delta of 20 and a TopHeight of 60. A
                // variable 30 tall or less leaves TopHeight at 40.
                var delta = height < defaultParamHeight ? 0 : height - defaultParamHeight;
                this.TopHeight = this.TopHeight + delta;
            }

            var lhs = node.Children[LhsParamId].ToBlockNode();
            if (lhs?.Block != null)
            {
                lhs.Block.Left = this.Left + leftConnectPoint;
                // This simplifies to Top + TopHeight + 5, which puts the lower children under the
                // enlarged top row. For example, Top 100 and TopHeight 60 give 165.
                lhs.Block.Top = defaultChildY + (this.TopHeight - defaultChildY) + this.Top + 5;
                this.LeftParameterWidth = (int)lhs.Block.CalcWidth(lhs);
            }

            var rhs = node.Children[RhsParamId].ToBlockNode();
            if (rhs?.Block != null)
            {
                // The right child's x is Left + 265, plus however much the left child exceeds 50
                // in width, so a wide left child pushes the right one along.
                rhs.Block.Left = this.GetRhsParamPositionX(node, this.Left);
                rhs.Block.Top = defaultChildY + (this.TopHeight - defaultChildY) + this.Top + 5;
                this.RightParameterWidth = (int)rhs.Block.CalcWidth(rhs);
            }

            // Computed after the children are placed, so base.UpdateLayout then uses this Height
            // for the WhenDo.
            this.Width = this.GetWidth(node);
            this.Height = this.GetHeight(node);
            base.UpdateLayout(node);
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The height.</returns>
        private double GetHeight(BlockNode node = null)
        {
            // With Height just reset to 90, h is 30. The result adds the variable's height and the
            // taller of the two lower children, each defaulting to 30, so empty slots give 90. For
            // example, a variable of 50 with lower children of 30 and 40 gives 30 + 50 + 40 = 120.
            // With a node, it indexes children 1 to 3 without checking the count, which
            // UpdateLayout has already ensured.
            var h = this.Height - connectPointY;
            var variableparamHeight = defaultParamHeight;
            var lhsparamHeight = defaultParamHeight;

            if (node != null)
            {
                var variable = node.Children[VariableParamId].ToBlockNode();
                if (variable?.Block != null)
                {
                    variableparamHeight = variable.Block.CalcHeight(variable);
                }

                var lhs = node.Children[LhsParamId].ToBlockNode();
                if (lhs?.Block != null)
                {
                    lhsparamHeight = lhs.Block.CalcHeight(lhs);
                }

                var rhs = node.Children[RhsParamId].ToBlockNode();
                if (rhs?.Block != null)
                {
                    var rhsheight = rhs.Block.CalcHeight(rhs);
                    lhsparamHeight = lhsparamHeight < rhsheight ? rhsheight : lhsparamHeight;
                }
            }

            return h + variableparamHeight + lhsparamHeight;
        }

        /// <summary>
        /// Gets the RHS parameter position x.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>Position of x.</returns>
        private double GetRhsParamPositionX(BlockNode node, double offset = 0.0)
        {
            // For example, a left child 80 wide gives 265 + 30 = 295 before the offset, and an
            // empty left slot adds nothing. The shift applies only when the node has more than two
            // children.
            var x = rightConnectPoint + offset;
            if (node != null && node.Children.Count > 2)
            {
                var lhs = node.Children[LhsParamId].ToBlockNode();
                x += lhs.Block != null ? lhs.Block.CalcWidth(lhs) - defaultParamWidth : 0;
            }

            return x;
        }

        /// <summary>
        /// Gets the vertical connector position.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>The position of vertical connector.</returns>
        private double GetVerticalConnectorPosition(BlockNode node, double offset = 0.0)
        {
            // For example, a variable 50 tall gives 60 + 20 = 80. This is the same growth that
            // UpdateLayout adds to TopHeight.
            var y = connectPointY + offset;
            if (node != null && node.Children.Count > 2)
            {
                var variable = node.Children[VariableParamId].ToBlockNode();
                y += variable.Block != null ? variable.Block.CalcHeight(variable) - defaultParamHeight : 0;
            }

            return y;
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The width.</returns>
        private double GetWidth(BlockNode node)
        {
            // Starts from 360. If the variable is wider than both lower children together, it adds
            // the variable's width plus 50; otherwise it adds the sum of the lower children's
            // widths. Empty slots give 360 + 100 = 460, the base width. A variable of 200 with
            // lower children of 50 and 60 gives 360 + 250 = 610.
            var w = baseWidth - 100d;
            var variableparamWidth = defaultParamWidth;
            var lhsparamWidth = defaultParamWidth;
            var rhsparamWidth = defaultParamWidth;

            if (node != null && node.Children.Count > 2)
            {
                var variable = node.Children[VariableParamId].ToBlockNode();
                if (variable?.Block != null)
                {
                    variableparamWidth = variable.Block.CalcWidth(variable);
                }

                var lhs = node.Children[LhsParamId].ToBlockNode();
                if (lhs?.Block != null)
                {
                    lhsparamWidth = lhs.Block.CalcWidth(lhs);
                }

                var rhs = node.Children[RhsParamId].ToBlockNode();
                if (rhs?.Block != null)
                {
                    rhsparamWidth = rhs.Block.CalcWidth(rhs);
                }
            }

            return w + (variableparamWidth > lhsparamWidth + rhsparamWidth ? variableparamWidth + defaultParamWidth : lhsparamWidth + rhsparamWidth);
        }

        #endregion Methods
    }
}
