/*
 * A trigger block with a hold-delay flag and integer, and a Parameter connector at x 97 that
 * accepts only blocks passing BlockValidator.OnlyVariableValidator. ConnectChild ties a target to
 * that connector. UpdateLayout reads the node's child at index 1, places it inside this block at x
 * 97 and sizes the block around it, publishing the child's width as LhsParameterWidth.
 */
using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class ValueChangeTrigger : AbstractTriggerBlock
    {
        public static readonly DependencyProperty HoldDelayValueProperty = DependencyProperty.Register("HoldDelayValue", typeof(int), typeof(ValueChangeTrigger), new PropertyMetadata(0));

        public static readonly DependencyProperty IsHoldDelayProperty = DependencyProperty.Register("IsHoldDelay", typeof(bool), typeof(ValueChangeTrigger), new PropertyMetadata(false));

        /// <summary>
        /// Starts at defaultLhs, which is 50, and is reset to it on every layout pass that finds no
        /// attached child.
        /// </summary>
        public static readonly DependencyProperty LhsParameterWidthProperty = DependencyProperty.Register("LhsParameterWidth", typeof(double), typeof(ValueChangeTrigger), new PropertyMetadata(defaultLhs));

        /// <summary>
        /// The x offset from the block's left edge for both the Parameter connector and an attached
        /// child.
        /// </summary>
        private const double connectPoint = 97;

        private const double defaultLhs = 50;

        private static readonly int baseWidth = 350;

        static ValueChangeTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ValueChangeTrigger), new FrameworkPropertyMetadata(typeof(ValueChangeTrigger)));
        }

        public ValueChangeTrigger()
        {
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 40.0)));
            // UpdateConnectorArea repositions only Bottom, so this connector stays at (97, 20)
            // even when the block grows.
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(connectPoint, 20.0), BlockValidator.OnlyVariableValidator));
            Width = baseWidth;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        public int HoldDelayValue
        {
            get { return (int)GetValue(HoldDelayValueProperty); }
            set { SetValue(HoldDelayValueProperty, value); }
        }

        public bool IsHoldDelay
        {
            get { return (bool)GetValue(IsHoldDelayProperty); }
            set { SetValue(IsHoldDelayProperty, value); }
        }

        public double LhsParameterWidth
        {
            get { return (double)GetValue(LhsParameterWidthProperty); }
            set { SetValue(LhsParameterWidthProperty, value); }
        }

        internal override void ConnectChild(AbstractBlock target)
        {
            Connector lhs = GetSourceConnector(target);

            // Links only a non-null target that has a source connector, and only if this block has
            // a Parameter connector.
            if (target != null && lhs != null)
            {
                Connector connector = FindConnector(ConnectAreaId.Parameter);

                if (connector != null)
                {
                    AssignConnectedBlocks(lhs, target, connector);
                }
            }
        }

        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            // Returns 1 for every area, matching the child slot UpdateLayout reads.
            return 1;
        }

        internal override void UpdateConnectorArea()
        {
            FindConnector(ConnectAreaId.Bottom)?.UpdatePosition(new Point(20.0, Height));
        }

        internal override void UpdateLayout(BlockNode node)
        {
            // With no second child there is no slot 1 to read. The size, LhsParameterWidth and
            // base layout are all left untouched.
            if (node.Children.Count < 2)
            {
                return;
            }

            BlockNode child = node.Children[1].ToBlockNode();

            Width = baseWidth;
            Height = 40;
            LhsParameterWidth = defaultLhs;

            if (child != null && child.Block != null)
            {
                // The block wraps the child. A child 80 wide and 30 high gives 340 + 80 = 420 by
                // 10 + 30 = 40, with the child at (Left + 97, Top + 5), leaving a margin of 5
                // above and below.
                Width = 340 + child.Block.CalcWidth(child);
                Height = 10 + child.Block.CalcHeight(child);
                child.Block.Left = Left + connectPoint;
                child.Block.Top = Top + 5;
                // The cast to int truncates the width, so 80.6 becomes 80.
                LhsParameterWidth = (int)child.Block.CalcWidth(child);
            }

            base.UpdateLayout(node);
        }
    }
}
