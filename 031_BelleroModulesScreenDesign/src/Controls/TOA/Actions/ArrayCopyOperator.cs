/*
 * Defines a statement block with two operand slots side by side: a value slot on the left at the
 * Parameter connector and an assignee slot on the right at the ValueToAssign connector.
 * ConnectChild fills the left slot first. GetIndexOfChildPlaceHolder maps the two connectors to
 * child indexes 0 and 1. UpdateLayout reads those same children back, widens the block by each
 * operand's extra width and calls UpdateConnectorArea so the right slot moves past the left
 * operand.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Media;

	using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

	/// <summary>
	/// 配列コピー演算子を表すクラスです。
	/// </summary>
	public sealed class ArrayCopyOperator : AbstractBlock
	{
		/// <summary>
		/// 左辺の演算対象の横幅を表す依存関係プロパティ。
		/// </summary>
		public static readonly DependencyProperty LeftBlockWidthProperty = DependencyProperty.Register(nameof(LeftBlockWidth), typeof(int), typeof(ArrayCopyOperator), new PropertyMetadata(null));

		/// <summary>
		/// パラメーター入力端子の位置を表す依存関係プロパティ。
		/// </summary>
		public static readonly DependencyProperty LeftParameterPointProperty = DependencyProperty.Register("LeftParamPoint", typeof(Point?), typeof(ArrayCopyOperator), new PropertyMetadata(null));

		/// <summary>
		/// コピーバイト数を表す依存関係プロパティ。
		/// </summary>
		public static readonly DependencyProperty LengthProperty = DependencyProperty.Register(nameof(Length), typeof(int), typeof(ArrayCopyOperator), new PropertyMetadata(null));

		/// <summary>
		/// 右辺の演算対象の横幅を表す依存関係プロパティ。
		/// </summary>
		public static readonly DependencyProperty RightBlockWidthProperty = DependencyProperty.Register(nameof(RightBlockWidth), typeof(int), typeof(ArrayCopyOperator), new PropertyMetadata(null));

		/// <summary>
		/// パラメーター入力端子の位置を表す依存関係プロパティ。
		/// </summary>
		public static readonly DependencyProperty RightParameterPointProperty = DependencyProperty.Register("RightParamPoint", typeof(Point?), typeof(ArrayCopyOperator), new PropertyMetadata(null));

		/// <summary>
		/// 配列コピー演算子の背景色
		/// </summary>
		private static readonly Brush backgroundBrush;

		/// <summary>
		/// 配列コピー演算子の基準となる横幅
		/// </summary>
		private static readonly int baseWidth = 340;

		/// <summary>
		/// 配列コピー演算子の文字色
		/// </summary>
		private static readonly Brush foregroundBrush;

		static ArrayCopyOperator()
		{
			// Makes WPF look up the default style keyed by this type, so this block gets its own
			// template instead of the base class's.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ArrayCopyOperator), new FrameworkPropertyMetadata(typeof(ArrayCopyOperator)));

			// Built once here, so every instance shares the same two brush objects.
			backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
			foregroundBrush = new SolidColorBrush(Colors.White);
		}

		/// <summary>
		/// <see cref="ArrayCopyOperator"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ArrayCopyOperator()
		{
			AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
			AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
			// Parameter at x 80 stays fixed. ValueToAssign starts at x 180, but
			// UpdateConnectorArea moves it to LeftBlockWidth + 180, which is 260 once the
			// constructor finishes.
			AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(80, 20)));
			AddConnector(new Connector(ConnectAreaId.ValueToAssign, false, new Point(180, 20)));
			// The 340 base width already holds two 80-unit operand slots, so layout adds only each
			// operand's difference from 80.
			Width = baseWidth;
			Height = 40;
			LeftBlockWidth = 80;
			RightBlockWidth = 80;
			Fill = BackgroundBrush;
			Foreground = ForegroundBrush;
			UpdateConnectorArea();
		}

		/// <summary>
		/// 左辺の演算対象の横幅を表す依存関係プロパティを取得します。
		/// </summary>
		public int LeftBlockWidth
		{
			get => (int)GetValue(LeftBlockWidthProperty);
			set => SetValue(LeftBlockWidthProperty, value);
		}

		/// <summary>
		/// コピーバイト数を表す依存関係プロパティを取得します。.
		/// </summary>
		public int Length
		{
			get => (int)GetValue(LengthProperty);
			set => SetValue(LengthProperty, value);
		}

		/// <summary>
		/// 右辺の演算対象の横幅を表す依存関係プロパティを取得します。
		/// </summary>
		public int RightBlockWidth
		{
			get => (int)GetValue(RightBlockWidthProperty);
			set => SetValue(RightBlockWidthProperty, value);
		}

		/// <summary>
		/// 背景色を取得します。
		/// </summary>
		protected override Brush BackgroundBrush => backgroundBrush;

		/// <summary>
		/// 文字色を取得します。
		/// </summary>
		protected override Brush ForegroundBrush => foregroundBrush;

		/// <summary>
		/// Offers the source connector to the left slot first and to the right slot only when
		/// AssignConnectedBlocks returns false. A null target or a missing source connector does
		/// nothing.
		/// </summary>
		internal override void ConnectChild(AbstractBlock target)
		{
			var connector = GetSourceConnector(target);
			if (target != null && connector != null)
			{
				var parameterConnector = FindConnector(ConnectAreaId.Parameter);
				if (parameterConnector != null)
				{
					if (!AssignConnectedBlocks(connector, target, parameterConnector))
					{
						var srcConnector = FindConnector(ConnectAreaId.ValueToAssign);
						if (srcConnector != null)
							AssignConnectedBlocks(connector, target, srcConnector);
					}
				}
			}
		}

		/// <summary>
		/// ValueToAssign maps to index 1 and any other area to index 0, which matches the order in
		/// which UpdateLayout reads node.Children.
		/// </summary>
		internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
		{
			int placeHolderIndex = -1;
			if (areaId == ConnectAreaId.ValueToAssign)
				placeHolderIndex = 1;
			else
				placeHolderIndex = 0;

			return placeHolderIndex;
		}

		/// <summary>
		/// Example: LeftBlockWidth 120 and Height 60 put Bottom at (20, 60) and ValueToAssign at
		/// (300, 20).
		/// </summary>
		internal override void UpdateConnectorArea()
		{
			FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(20, Height));
			FindConnector(ConnectAreaId.ValueToAssign).UpdatePosition(new Point(LeftBlockWidth + 180, 20));

		}

		internal override void UpdateLayout(BlockNode node)
		{
			base.UpdateLayout(node);

			if (node.Children.Count == 0)
				return;

			var valuePlaceHolderNode = node.Children[0].ToBlockNode();
			var assigneePlaceHolderNode = node.Children[1].ToBlockNode();

			// Resets the size and slot widths to their defaults on every pass, so repeated layouts
			// don't accumulate growth.
			Width = baseWidth;
			Height = 40;
			LeftBlockWidth = 80;
			RightBlockWidth = 80;

			if (valuePlaceHolderNode.Block != null)
			{
				// A 120-wide value block gives Width 340 + 120 - 80 = 380.
				Width += valuePlaceHolderNode.Block.CalcWidth(valuePlaceHolderNode) - LeftBlockWidth;

				// When an assignee block is present, its height replaces this value further down.
				Height = 10 + valuePlaceHolderNode.Block.CalcHeight(valuePlaceHolderNode);

				var connector = FindConnector(ConnectAreaId.Parameter);
				valuePlaceHolderNode.Block.Left = Left + connector.Area.Left;
				valuePlaceHolderNode.Block.Top = Top + 3;
				LeftBlockWidth = (int)valuePlaceHolderNode.Block.CalcWidth(valuePlaceHolderNode);

				// Has to run before the assignee is placed, because it moves the ValueToAssign
				// connector that positions the assignee, here to x 300.
				UpdateConnectorArea();
			}
			if (assigneePlaceHolderNode.Block != null)
			{
				// A 100-wide assignee then adds 100 - 80 = 20, taking Width from 380 to 400.
				Width += assigneePlaceHolderNode.Block.CalcWidth(assigneePlaceHolderNode) - RightBlockWidth;

				Height = 10 + assigneePlaceHolderNode.Block.CalcHeight(assigneePlaceHolderNode);

				var connector = FindConnector(ConnectAreaId.ValueToAssign);
				assigneePlaceHolderNode.Block.Left = Left + connector.Area.Left;
				assigneePlaceHolderNode.Block.Top = Top + 3;
				RightBlockWidth = (int)assigneePlaceHolderNode.Block.CalcWidth(assigneePlaceHolderNode);

				UpdateConnectorArea();
			}

		}

		/// <summary>
		/// Clears bindings on the two parameter point properties before the base class disposes the
		/// block.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				BindingOperations.ClearBinding(this, LeftParameterPointProperty);
				BindingOperations.ClearBinding(this, RightParameterPointProperty);
			}

			base.Dispose(disposing);
		}
	}

}
