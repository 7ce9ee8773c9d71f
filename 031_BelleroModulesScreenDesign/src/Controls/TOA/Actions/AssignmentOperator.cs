/*
 * Draws a block that holds one block in an inner slot and chains another block at its right edge,
 * with top and bottom connectors for joining blocks above and below. Static setup registers the
 * bindable properties, sets the 400-pixel base width and freezes the shared brushes. ConnectChild
 * decides which slot a dropped block fills, and GetIndexOfChildPlaceHolder maps those slots to
 * child indices 0 and 1. UpdateLayout then sizes this block around child 0 and places child 1
 * after it, and UpdateConnectorArea moves the bottom and right-edge connectors to match the new
 * size.
 */
using System.Collections;
using System.Windows;
using System.Windows.Data;

using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// 四則演算を表すブロックコントロール
    /// </summary>
    public sealed class AssignmentOperator : AbstractBlock
    {
        /// <summary>
        /// Width of the inner slot. UpdateLayout sets it to 80 when the slot is empty and to the
        /// inner block's calculated width otherwise.
        /// </summary>
        public static readonly DependencyProperty CanvasWidthProperty;

        /// <summary>
        /// Registered under the name LeftParamPoint. Dispose clears its binding together with
        /// RightParameterPointProperty.
        /// </summary>
        public static readonly DependencyProperty LeftParameterPointProperty;

        public static readonly DependencyProperty OperatorNamesProperty;

        public static readonly DependencyProperty RightParameterPointProperty;

        /// <summary>
        /// SelectedOperatorName の依存プロパティ
        /// </summary>
        public static readonly DependencyProperty SelectedOperatorNameProperty;

        private static readonly Brush backgroundBrush;

        /// <summary>
        /// Width of the block with an empty slot. It is also the x position of the right-edge
        /// connector at construction.
        /// </summary>
        private static readonly int baseWidth;

        private static readonly Brush foregroundBrush;

        static AssignmentOperator()
        {
            CanvasWidthProperty = DependencyProperty.Register("CanvasWidth", typeof(int), typeof(AssignmentOperator), new PropertyMetadata());

            LeftParameterPointProperty = DependencyProperty.Register("LeftParamPoint", typeof(Point?), typeof(AssignmentOperator), new PropertyMetadata());

            OperatorNamesProperty = DependencyProperty.Register("OperatorNames", typeof(IEnumerable), typeof(AssignmentOperator), new PropertyMetadata());

            RightParameterPointProperty = DependencyProperty.Register("RightParamPoint", typeof(Point?), typeof(AssignmentOperator), new PropertyMetadata());

            SelectedOperatorNameProperty = DependencyProperty.Register("SelectedOperatorName", typeof(object), typeof(AssignmentOperator), new PropertyMetadata());

            baseWidth = 400;

            // Makes WPF look up the default style and template keyed by this type instead of the
            // base class's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AssignmentOperator), new FrameworkPropertyMetadata(typeof(AssignmentOperator)));

            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));

            foregroundBrush = new SolidColorBrush(Colors.White);

            // A frozen brush cannot be modified, so one instance can be shared by every block and
            // read from any thread.
            FreezeHelper.FreezeFreezable(backgroundBrush);

            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        /// <summary>
        /// AssignmentOperator の新しい instance を作成する constructor
        /// </summary>
        public AssignmentOperator()
        {
            int width = AssignmentOperator.baseWidth;

            // Connector points are relative to the block: top and bottom at x 20 on the 40-pixel
            // height, the inner slot at (176, 20) with a validator, and the right-edge slot at x
            // 400.
            AddConnector(new Connector(ConnectAreaId.Top, isPlus: false, point: new Point(20, 0)));

            AddConnector(new Connector(ConnectAreaId.Bottom, isPlus: true, point: new Point(20, 40)));

            AddConnector(new Connector(ConnectAreaId.Parameter, isPlus: false, point: new Point(176, 20), func: BlockValidator.OnlyVariableValidator));

            AddConnector(new Connector(ConnectAreaId.LeftParameter, isPlus: false, point: new Point(width, 20)));

            Width = AssignmentOperator.baseWidth; Height = 40;

            Fill = BackgroundBrush;

            Foreground = ForegroundBrush;
        }

        public int CanvasWidth
        {
            get { return (int)GetValue(CanvasWidthProperty); }
            set { SetValue(CanvasWidthProperty, value); }
        }

        /// <summary>
        /// 演算子名のコレクション
        /// </summary>
        public IEnumerable OperatorNames
        {
            get { return (IEnumerable)GetValue(OperatorNamesProperty); }
            set { SetValue(OperatorNamesProperty, value); }
        }

        /// <summary>
        /// SelectedOperatorName の値を取得、設定する依存プロパティ
        /// </summary>
        public object SelectedOperatorName
        {
            get { return GetValue(SelectedOperatorNameProperty); }
            set { SetValue(SelectedOperatorNameProperty, value); }
        }

        /// <summary>
        /// 背景ブラシ
        /// </summary>
        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        /// <summary>
        /// ブロックの背景に描画する識別図柄のブラシ
        /// </summary>
        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }

        /// <summary>
        /// The inner Parameter slot is tried first, and the right-edge slot is tried only when
        /// AssignConnectedBlocks returns false for it. Nothing happens if target is null or no
        /// source connector is found.
        /// </summary>
        internal override void ConnectChild(AbstractBlock target)
        {
            var sourceConnector = GetSourceConnector(target);

            if (target != null && sourceConnector != null)
            {
                var connector = this.FindConnector(ConnectAreaId.Parameter);

                if (connector != null)
                {
                    if (AssignConnectedBlocks(sourceConnector, target, connector) == false)
                    {
                        connector = this.FindConnector(ConnectAreaId.LeftParameter);

                        if (connector != null)
                        {
                            AssignConnectedBlocks(sourceConnector, target, connector);
                        }
                    }
                }
            }
        }

        internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
        {
            // LeftParameter maps to index 1 and every other area, including Parameter, maps to 0.
            // This matches the order in which UpdateLayout reads node.Children.
            int placeHolderIndex = -1;

            if (areaId == ConnectAreaId.LeftParameter)
            {
                placeHolderIndex = 1;
            }
            else
            {
                placeHolderIndex = 0;
            }

            return placeHolderIndex;
        }

        internal override void UpdateConnectorArea()
        {
            // The constructor adds both connectors, so FindConnector returns one here. This keeps
            // the bottom connector on the current bottom edge and the right-edge connector at the
            // current Width.
            FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(20, Height));

            FindConnector(ConnectAreaId.LeftParameter).UpdatePosition(new Point(Width, 20));
        }

        internal override void UpdateLayout(BlockNode node)
        {
            base.UpdateLayout(node);

            // With fewer than two child entries, size and CanvasWidth keep their previous values.
            if (node.Children.Count < 2)
                return;

            var left = node.Children[0].ToBlockNode();
            var right = node.Children[1].ToBlockNode();

            // Resets to the empty-slot size before growing, so removing the inner block shrinks
            // this block back to 400 by 40.
            Width = AssignmentOperator.baseWidth;
            Height = 40;
            CanvasWidth = 80;

            if (left.Block != null)
            {
                // For example, an inner Variable measures 180 by 40. That gives Width 320 + 180 =
                // 500, Height 10 + 40 = 50 and CanvasWidth 180, and the inner block is drawn at
                // (Left + 172, Top + 3).
                Width = 320 + left.Block.CalcWidth(left);
                Height = 10 + left.Block.CalcHeight(left);

                left.Block.Left = Left + 172; left.Block.Top = Top + 3;

                CanvasWidth = (int)left.Block.CalcWidth(left);
            }

            // The chained block starts at this block's right edge, and both end up the same
            // height. A shorter chained block is stretched to Height, and a taller one raises
            // Height: at Height 50, a 40-high RecipeControl gets Height 50.
            if (right.Block != null)
            {
                right.Block.Left = Left + Width;
                right.Block.Top = Top;

                if (Height > right.Block.CalcHeight(right))
                {
                    right.Block.Height = Height;
                }
                else
                {
                    Height = right.Block.CalcHeight(right);
                }
            }
        }

        /// <summary>
        /// アンマネージャリソースの解放などを行う
        /// </summary>
        /// <param name="disposing">マネージャ・アンマネージ両方のリソースを解放するときは true、アンマネージのみの場合は false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches both point properties from their binding sources before the base class
                // releases the rest.
                BindingOperations.ClearBinding(this, AssignmentOperator.LeftParameterPointProperty);
                BindingOperations.ClearBinding(this, AssignmentOperator.RightParameterPointProperty);
            }

            base.Dispose(disposing);
        }
    }
}
