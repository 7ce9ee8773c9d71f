/*
 * Defines a block with one variable parameter slot and an operator choice, exposed as
 * OperatorNames and SelectedOperatorName. ConnectChild attaches a dropped block to the parameter
 * slot. UpdateLayout then grows this block around the child's computed size and places the child
 * at a fixed offset beside the slot. Dispose clears the bindings on both parameter-point
 * properties.
 */
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Collections;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public sealed class BoolAssignmentOperator : AbstractBlock
    {
        /// <summary>
        /// Written by UpdateLayout: the nested block's width, or 80 when the first child entry
        /// holds no block.
        /// </summary>
        public static readonly DependencyProperty CanvasWidthProperty = DependencyProperty.Register("CanvasWidth", typeof(int), typeof(BoolAssignmentOperator), new PropertyMetadata(default(PropertyChangedCallback)));
        public static readonly DependencyProperty LeftParameterPointProperty = DependencyProperty.Register("LeftParamPoint", typeof(Point?), typeof(BoolAssignmentOperator), new PropertyMetadata(default(PropertyChangedCallback)));
        /// <summary>
        /// Holds the operator choices; SelectedOperatorName is typed object, so any item from this
        /// list can be stored in it.
        /// </summary>
        public static readonly DependencyProperty OperatorNamesProperty = DependencyProperty.Register("OperatorNames", typeof(IEnumerable), typeof(BoolAssignmentOperator), new PropertyMetadata(default(PropertyChangedCallback)));
        public static readonly DependencyProperty RightParameterPointProperty = DependencyProperty.Register("RightParamPoint", typeof(Point?), typeof(BoolAssignmentOperator), new PropertyMetadata(default(PropertyChangedCallback)));
        public static readonly DependencyProperty SelectedOperatorNameProperty = DependencyProperty.Register("SelectedOperatorName", typeof(object), typeof(BoolAssignmentOperator), new PropertyMetadata(default(PropertyChangedCallback)));
        private static readonly Brush backgroundBrush;
        private static readonly int baseWidth = 300;
        private static readonly Brush foregroundBrush;

        static BoolAssignmentOperator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BoolAssignmentOperator), new FrameworkPropertyMetadata(typeof(BoolAssignmentOperator)));
            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);

            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public BoolAssignmentOperator()
        {
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(ConnectAreaWidth, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(ConnectAreaWidth, ConnectAreaHeight)));
            // The parameter slot sits 200 in and 20 down and accepts only what
            // BlockValidator.OnlyVariableValidator allows.
            AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(200, 20), BlockValidator.OnlyVariableValidator));

            Width = baseWidth;
            Height = ConnectAreaHeight;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        public int CanvasWidth
        {
            get => (int)GetValue(CanvasWidthProperty);
            set => SetValue(CanvasWidthProperty, value);
        }

        public IEnumerable OperatorNames
        {
            get { return (IEnumerable)GetValue(OperatorNamesProperty); }
            set { SetValue(OperatorNamesProperty, value); }
        }

        public object SelectedOperatorName
        {
            get { return GetValue(SelectedOperatorNameProperty); }
            set { SetValue(SelectedOperatorNameProperty, value); }
        }

        protected override Brush BackgroundBrush => backgroundBrush;

        protected override Brush ForegroundBrush => foregroundBrush;
        
        /// <summary>
        /// Attaches the dropped block to the parameter slot when GetSourceConnector finds a
        /// matching connector on it; a null target is ignored.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            var sourceConnector = GetSourceConnector(target);

            if (target != null && sourceConnector != null)
            {
                var parameterConnector = FindConnector(ConnectAreaId.Parameter);
                AssignConnectedBlocks(sourceConnector, target, parameterConnector);
            }
        }

        /// <summary>
        /// Connector2 maps to placeholder index 1 and every other area, including Top and Bottom,
        /// to index 0, so -1 is never returned.
        /// </summary>
        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            int result = -1;

            if (areaId == ConnectAreaId.Connector2)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Keeps the Bottom connector on the lower edge after UpdateLayout changes Height.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(ConnectAreaWidth, Height));
        }

        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            // Returns after the base pass without resizing when there is no child entry.
            if (node.Children.Count == 0)
            {
                return;
            }

            var current = node.Children[0].ToBlockNode();
            // Starts from the empty-slot size of 300 by one connect-area height; these values are
            // replaced only when the first child holds a block.
            Width = BoolAssignmentOperator.baseWidth;
            this.Height = ConnectAreaHeight;
            CanvasWidth = 80;

            if (current.Block != null)
            {
                // Example: a child 80 wide and 30 high yields a block 300 by 40, the child drawn
                // 198 right and 3 down from this block's corner, and CanvasWidth 80.
                Width = 220 + current.Block.CalcWidth(current);
                Height = 10 + current.Block.CalcHeight(current);

                // The 198 offset puts the child 2 units left of the parameter connector's x of
                // 200.
                current.Block.Left = Left + 198;
                current.Block.Top = Top + 3;
                CanvasWidth = (int)current.Block.CalcWidth(current);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Please do not remove this line, otherwise may caused a memory leak
                BindingOperations.ClearBinding(this, LeftParameterPointProperty);
                BindingOperations.ClearBinding(this, RightParameterPointProperty);
            }

            base.Dispose(disposing);
        }
    }
}
