/*
 * A trigger block that exposes a results list and the selected result, and has a second connector,
 * Parameter, on its right edge. ConnectChild ties a target block to that Parameter connector.
 * UpdateLayout takes the block's node, resets the size to 150 by 40, places the second child flush
 * against the right edge and evens out the two heights. UpdateConnectorArea keeps both connectors
 * on the current edges.
 */
using System.Collections;
using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class ResultOperationTrigger : AbstractTriggerBlock
    {
        public static readonly DependencyProperty ResultsProperty = DependencyProperty.Register("Results", typeof(IEnumerable), typeof(ResultOperationTrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedResultProperty = DependencyProperty.Register("SelectedResult", typeof(object), typeof(ResultOperationTrigger), new PropertyMetadata(null));

        /// <summary>
        /// The width restored on each layout pass. The Parameter connector starts at this x, which
        /// is the right edge.
        /// </summary>
        private static readonly int baseWidth = 150;

        static ResultOperationTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ResultOperationTrigger), new FrameworkPropertyMetadata(typeof(ResultOperationTrigger)));
        }

        public ResultOperationTrigger()
        {
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 40.0)));
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(baseWidth, 20.0)));
            Width = baseWidth;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        public IEnumerable Results
        {
            get { return (IEnumerable)GetValue(ResultsProperty); }
            set { SetValue(ResultsProperty, value); }
        }

        public object SelectedResult
        {
            get { return GetValue(SelectedResultProperty); }
            set { SetValue(SelectedResultProperty, value); }
        }

        internal override void ConnectChild(AbstractBlock target)
        {
            // Acts only when the target is non-null, GetSourceConnector finds a connector for it,
            // and this block has a Parameter connector; otherwise nothing is linked.
            Connector lhs = GetSourceConnector(target);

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
            // Returns 1 for every area, the same slot UpdateLayout reads from node.Children.
            return 1;
        }

        internal override void UpdateConnectorArea()
        {
            // Bottom follows the current height and Parameter the current width. For example,
            // after the block grows to 70 high, Bottom moves to (20, 70).
            FindConnector(ConnectAreaId.Bottom)?.UpdatePosition(new Point(20.0, Height));
            FindConnector(ConnectAreaId.Parameter)?.UpdatePosition(new Point(Width, 20.0));
        }

        internal override void UpdateLayout(BlockNode node)
        {
            // With fewer than two children there is no slot 1, so the size is kept and the base
            // layout is skipped.
            if (node.Children.Count < 2)
            {
                return;
            }

            BlockNode child = node.Children[1].ToBlockNode();

            Width = baseWidth;
            Height = 40;

            if (child != null && child.Block != null)
            {
                child.Block.Left = Left + Width;
                child.Block.Top = Top;

                // Heights are matched one way or the other. A child 30 high is stretched to 40,
                // while a child 70 high makes this block 70 high.
                if (Height > child.Block.CalcHeight(child))
                {
                    child.Block.Height = Height;
                }
                else
                {
                    Height = child.Block.CalcHeight(child);
                }
            }

            base.UpdateLayout(node);
        }
    }
}
