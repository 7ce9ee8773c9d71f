/*
 * Defines a trigger block with one parameter slot, which accepts only blocks backed by a
 * VariableVariableBlockViewModel. Connecting a child tries only that slot, and the slot's child
 * sits at index 1 of the block's node. UpdateLayout resets the block to 450 by 40. When a variable
 * is connected, it then grows the block around the variable and positions it before the shared
 * trigger layout runs, so the base WhenDo sizing sees the new Height.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Models;
    using TOA;
    using TOA.Actions;

    /// <summary>
    /// Represents a alarm status change trigger block.
    /// </summary>
    public sealed class AlarmStatusChangeTrigger : AbstractTriggerBlock
    {
        #region Fields

        /// <summary>
        /// Defaults to 50. UpdateLayout sets it to the connected variable's width, truncated to a
        /// whole number.
        /// </summary>
        public static readonly DependencyProperty LhsParameterWidthProperty =
                    DependencyProperty.Register("LhsParameterWidth",
                    typeof(double),
                    typeof(AlarmStatusChangeTrigger),
                    new PropertyMetadata(defaultLhs));

        /// <summary>
        /// The x offset of the parameter connector, and of the connected variable block, from the
        /// trigger's Left.
        /// </summary>
        private const double connectPoint = 118;
        private const double defaultLhs = 50;
        private static readonly int baseWidth;

        #endregion Fields

        #region Constructors

        static AlarmStatusChangeTrigger()
        {
            baseWidth = 450;

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AlarmStatusChangeTrigger), new FrameworkPropertyMetadata(typeof(AlarmStatusChangeTrigger)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmStatusChangeTrigger"/> class.
        /// </summary>
        public AlarmStatusChangeTrigger()
        {
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            this.AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(connectPoint, 20), BlockValidator.OnlyVariableVariableValidator));
            this.Width = baseWidth;
            this.Height = 40;
            this.Fill = BackgroundBrush;
            this.Foreground = ForegroundBrush;
        }

        #endregion Constructors

        #region Properties

        public double LhsParameterWidth
        {
            get
            {
                return (double)GetValue(LhsParameterWidthProperty);
            }
            set
            {
                SetValue(LhsParameterWidthProperty, value);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Only the Parameter connector is tried, so if AssignConnectedBlocks rejects the target,
        /// nothing else happens.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            var sourceConnector = GetSourceConnector(target);
            if (target != null && sourceConnector != null)
            {
                var connector = FindConnector(ConnectAreaId.Parameter);
                if (connector != null)
                {
                    // Try with Parameter connector
                    AssignConnectedBlocks(sourceConnector, target, connector);
                }
            }
        }

        /// <summary>
        /// Every area maps to child index 1, the slot that UpdateLayout reads.
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            return 1;
        }

        /// <summary>
        /// Unlike the base class, this ignores the comment, so the bottom connector always sits at
        /// the block's Height.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            var bottomConnector = FindConnector(ConnectAreaId.Bottom);
            if (bottomConnector == null)
            {
                return;
            }

            bottomConnector.UpdatePosition(new Point(20, this.Height));
        }

        internal override void UpdateLayout(BlockNode node)
        {
            // With fewer than two child nodes, neither this layout nor the base layout runs.
            if (node.Children.Count < 2)
            {
                return;
            }

            var variable = node.Children[1].ToBlockNode();
            this.Width = baseWidth;
            this.Height = 40;
            this.LhsParameterWidth = defaultLhs;
            if (variable != null && variable.Block != null)
            {
                // For example, a variable 200 wide and 30 tall makes the block 510 by 40 and
                // places the variable at Left + 118, Top + 5; LhsParameterWidth becomes 200.
                this.Width = 310d + variable.Block.CalcWidth(variable);
                this.Height = 10 + variable.Block.CalcHeight(variable);
                variable.Block.Left = Left + connectPoint;
                variable.Block.Top = Top + 5;
                this.LhsParameterWidth = (int)variable.Block.CalcWidth(variable);
            }

            // Called last so the base class positions the WhenDo using the Height just computed.
            base.UpdateLayout(node);
        }

        #endregion Methods
    }
}
