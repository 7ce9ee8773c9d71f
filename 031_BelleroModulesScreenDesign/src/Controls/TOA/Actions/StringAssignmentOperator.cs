/*
 * Builds a chainable statement block that assigns into a parameter slot and can carry a second
 * block attached at its right edge. Top and bottom connectors link it into a vertical chain. The
 * Parameter connector feeds child 0, and the AfterConnector feeds child 1. UpdateLayout grows the
 * block around child 0, places child 1 flush against the right edge, and makes the two heights
 * equal. UpdateConnectorArea then moves the bottom and right connectors to the resulting Width and
 * Height.
 */
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Collections;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// Represents a string assignment block.
    /// </summary>
    public sealed class StringAssignmentOperator : AbstractBlock
    {
        /// <summary>
        /// Set by UpdateLayout to the parameter child's width, truncated to int, or to 80 when
        /// there is no parameter block.
        /// </summary>
        public static readonly DependencyProperty CanvasWidthProperty = DependencyProperty.Register(
            "CanvasWidth",
            typeof(int),
            typeof(StringAssignmentOperator),
            new PropertyMetadata(null));

        /// <summary>
        /// Not read or written elsewhere in this class; Dispose clears its binding.
        /// </summary>
        public static readonly DependencyProperty LeftParameterPointProperty = DependencyProperty.Register(
            "LeftParamPoint",
            typeof(Point?),
            typeof(StringAssignmentOperator),
            new PropertyMetadata(null));

        public static readonly DependencyProperty OperatorNamesProperty = DependencyProperty.Register(
            "OperatorNames",
            typeof(IEnumerable),
            typeof(StringAssignmentOperator),
            new PropertyMetadata(null));

        public static readonly DependencyProperty RightParameterPointProperty = DependencyProperty.Register(
            "RightParamPoint",
            typeof(Point?),
            typeof(StringAssignmentOperator),
            new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedOperatorNameProperty = DependencyProperty.Register(
            "SelectedOperatorName",
            typeof(object),
            typeof(StringAssignmentOperator),
            new PropertyMetadata(null));

        private static readonly Brush backgroundBrush;

        /// <summary>
        /// Width of the block without a parameter child. It is also the starting x of the
        /// AfterConnector, so that connector begins at the right edge.
        /// </summary>
        private static readonly int baseWidth = 300;
        private static readonly Brush foregroundBrush;

        static StringAssignmentOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(StringAssignmentOperator),
                new FrameworkPropertyMetadata(typeof(StringAssignmentOperator)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringAssignmentOperator"/> class.
        /// </summary>
        public StringAssignmentOperator()
        {
            int width = StringAssignmentOperator.baseWidth;

            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            // The parameter slot is guarded by BlockValidator.OnlyVariableValidator. Its x of 200
            // lies just past the 194 offset that UpdateLayout uses to place child 0.
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(200, 20), BlockValidator.OnlyVariableValidator));
            // Sits on the right edge; UpdateConnectorArea moves it to the current Width whenever
            // it runs.
            AddConnector(new Connector(ConnectAreaId.AfterConnector, false, new Point(width, 20)));
            this.Width = StringAssignmentOperator.baseWidth;
            this.Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        /// <summary>
        /// Gets or sets width of the canvas.
        /// </summary>
        public int CanvasWidth
        {
            get { return (int)GetValue(CanvasWidthProperty); }
            set { SetValue(CanvasWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets operator names.
        /// </summary>
        public IEnumerable OperatorNames
        {
            get { return (IEnumerable)GetValue(OperatorNamesProperty); }
            set { SetValue(OperatorNamesProperty, value); }
        }

        /// <summary>
        /// Gets or sets selected operator names.
        /// </summary>
        public object SelectedOperatorName
        {
            get { return GetValue(SelectedOperatorNameProperty); }
            set { SetValue(SelectedOperatorNameProperty, value); }
        }

        /// <summary>
        /// Gets or sets background brush.
        /// </summary>
        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        /// <summary>
        /// Gets or sets foreground brush.
        /// </summary>
        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        /// <summary>
        /// Connect child.
        /// </summary>
        /// <param name="target">Target.</param>
        internal override void ConnectChild(AbstractBlock target)
        {
            // Which is the source connect object?
            Connector sourceConnector = GetSourceConnector(target);
            // The Parameter slot is tried first. The AfterConnector is used only when
            // AssignConnectedBlocks reports failure for the Parameter slot.
            if (target != null && sourceConnector != null)
            {
                Connector parameterConnector = FindConnector(ConnectAreaId.Parameter);
                if (parameterConnector != null)
                {
                    // Attach target to left
                    if (!AssignConnectedBlocks(sourceConnector, target, parameterConnector))
                    {
                        // Attach to right if left does not connect
                        parameterConnector = FindConnector(ConnectAreaId.AfterConnector);
                        if (parameterConnector != null)
                        {
                            AssignConnectedBlocks(sourceConnector, target, parameterConnector);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get index of child place holder.
        /// </summary>
        /// <param name="areaId">Connect area id.</param>
        /// <returns>Index number.</returns>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            int idx = -1;
            // AfterConnector is child 1 and every other area is child 0, so -1 is never returned.
            if (areaId == ConnectAreaId.AfterConnector)
            {
                idx = 1;
            }
            else
            {
                idx = 0;
            }
            return idx;
        }

        /// <summary>
        /// Update position.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            // Reads the Width and Height last set, so it reflects UpdateLayout only when it runs
            // after it.
            FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(20, this.Height));
            FindConnector(ConnectAreaId.AfterConnector).UpdatePosition(new Point(this.Width, 20));
        }

        /// <summary>
        /// Update Layout.
        /// </summary>
        /// <param name="node"><see cref="BlockNode"/>.</param>
        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            // Both children are indexed below, so with fewer than two the previous size is kept.
            if (node.Children.Count < 2)
            {
                return;
            }

            BlockNode param0 = BlockNodeExtensions.ToBlockNode(node.Children[0]);
            BlockNode param1 = BlockNodeExtensions.ToBlockNode(node.Children[1]);

            // Reset to the bare size, so a removed parameter block shrinks the block back to 300
            // by 40.
            this.Width = StringAssignmentOperator.baseWidth;
            this.Height = 40;
            this.CanvasWidth = 80;
            if (param0.Block != null)
            {
                // The block wraps child 0 with 202 of frame. A child 80 wide and 40 high gives
                // Width 282 and Height 50.
                this.Width = 202 + param0.Block.CalcWidth(param0);
                this.Height = 10 + param0.Block.CalcHeight(param0);
                param0.Block.Left = this.Left + 194;
                param0.Block.Top = this.Top + 3;
                this.CanvasWidth = (int)param0.Block.CalcWidth(param0);
            }

            if (param1.Block != null)
            {
                // Child 1 goes flush against the right edge computed above, at the same Top.
                param1.Block.Left = this.Left + this.Width;
                param1.Block.Top = this.Top;
                // Heights are made equal. A shorter child 1 is stretched to this block's height; a
                // taller one raises this block's height instead. With Height 50 and child 1 at 40,
                // child 1 becomes 50 high.
                if (this.Height > param1.Block.CalcHeight(param1))
                {
                    param1.Block.Height = this.Height;
                }
                else
                {
                    this.Height = param1.Block.CalcHeight(param1);
                }
            }
        }

        /// <summary>
        /// Dispose resource.
        /// </summary>
        /// <param name="disposing">Is dispose resource.</param>
        protected override void Dispose(bool disposing)
        {
            // Bindings on the two point properties are cleared only on explicit disposal, before
            // base cleanup.
            if (disposing)
            {
                BindingOperations.ClearBinding(this, StringAssignmentOperator.LeftParameterPointProperty);
                BindingOperations.ClearBinding(this, StringAssignmentOperator.RightParameterPointProperty);
            }
            base.Dispose(disposing);
        }
    }
}
