/*
 * Defines a statement block laid out as a row, with a left value slot on the Parameter connector
 * and a right assignee slot on the ValueToAssign connector. ConnectChild puts a dropped block in
 * the left slot unless that assignment fails. GetIndexOfChildPlaceHolder turns the two connectors
 * into child indexes 0 and 1. UpdateLayout uses those children to widen the block and, through
 * UpdateConnectorArea, pushes the right slot past the left operand.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Media;

	using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

	/// <summary>
	/// 配列セット演算子を表すクラスです。
	/// </summary>
	public sealed class ArraySetOperator : AbstractBlock
	{
		/// <summary>
		/// 左辺の演算対象の横幅を表す依存関係プロパティ。
		/// </summary>
		public static readonly DependencyProperty LeftBlockWidthProperty = DependencyProperty.Register(nameof(LeftBlockWidth), typeof(int), typeof(ArraySetOperator), new PropertyMetadata(null));

		/// <summary>
		/// パラメーター入力端子の位置を表す依存関係プロパティ。
		/// </summary>
		public static readonly DependencyProperty LeftParameterPointProperty = DependencyProperty.Register("LeftParamPoint", typeof(Point?), typeof(ArraySetOperator), new PropertyMetadata(null));

		/// <summary>
		/// セット数を表す依存関係プロパティ。
		/// </summary>
		public static readonly DependencyProperty LengthProperty = DependencyProperty.Register(nameof(Length), typeof(int), typeof(ArraySetOperator), new PropertyMetadata(null));

		/// <summary>
		/// 右辺の演算対象の横幅を表す依存関係プロパティ。
		/// </summary>
		public static readonly DependencyProperty RightBlockWidthProperty = DependencyProperty.Register(nameof(RightBlockWidth), typeof(int), typeof(ArraySetOperator), new PropertyMetadata(null));

		/// <summary>
		/// パラメーター入力端子の位置を表す依存関係プロパティ。
		/// </summary>
		public static readonly DependencyProperty RightParameterPointProperty = DependencyProperty.Register("RightParamPoint", typeof(Point?), typeof(ArraySetOperator), new PropertyMetadata(null));

		/// <summary>
		/// 配列セット演算子の背景色
		/// </summary>
		private static readonly Brush backgroundBrush;

		/// <summary>
		/// 配列セット演算子の基準となる横幅
		/// </summary>
		private static readonly int baseWidth = 330;

		/// <summary>
		/// 配列セット演算子の文字色
		/// </summary>
		private static readonly Brush foregroundBrush;

		static ArraySetOperator()
		{
			// Points the default style key at this type, so WPF applies the style defined for this
			// block.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ArraySetOperator), new FrameworkPropertyMetadata(typeof(ArraySetOperator)));

			backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
			foregroundBrush = new SolidColorBrush(Colors.White);
		}

		/// <summary>
		/// <see cref="ArraySetOperator"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ArraySetOperator()
		{
			AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
			AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
			// Parameter sits fixed at x 70. ValueToAssign starts at x 170, but UpdateConnectorArea
			// below moves it to 80 + 170 = 250.
			AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(70, 20)));
			AddConnector(new Connector(ConnectAreaId.ValueToAssign, false, new Point(170, 20)));
			// The 330 base width includes two default 80-unit slots, and layout widens it only by
			// each operand's excess.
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
			get => (int)GetValue(ArraySetOperator.LeftBlockWidthProperty);
			set => SetValue(ArraySetOperator.LeftBlockWidthProperty, value);
		}

		/// <summary>
		/// セット数を表す依存関係プロパティを取得します。.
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
			get => (int)GetValue(ArraySetOperator.RightBlockWidthProperty);
			set => SetValue(ArraySetOperator.RightBlockWidthProperty, value);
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
		/// The left slot is tried first, and the right slot gets the block only when
		/// AssignConnectedBlocks reports false. Null targets and targets with no source connector
		/// are ignored.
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
		/// Returns 1 for ValueToAssign and 0 for every other area; UpdateLayout reads Children[0]
		/// and Children[1] with the same meaning.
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
		/// Bottom tracks Height and ValueToAssign tracks LeftBlockWidth. Example: LeftBlockWidth
		/// 150 gives ValueToAssign (320, 20).
		/// </summary>
		internal override void UpdateConnectorArea()
		{
			FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(20, Height));
			FindConnector(ConnectAreaId.ValueToAssign).UpdatePosition(new Point(LeftBlockWidth + 170, 20));

		}

		internal override void UpdateLayout(BlockNode node)
		{
			base.UpdateLayout(node);

			// Without child nodes the block keeps its current size and connector positions.
			if (node.Children.Count == 0)
				return;

			var valuePlaceHolderNode = node.Children[0].ToBlockNode();
			var assigneePlaceHolderNode = node.Children[1].ToBlockNode();

			// Every pass starts from 330 by 40 with 80-unit slots, so the result depends only on
			// the current operands.
			Width = baseWidth;
			Height = 40;
			LeftBlockWidth = 80;
			RightBlockWidth = 80;

			if (valuePlaceHolderNode.Block != null)
			{
				// For a 150-wide value block, Width becomes 330 + 150 - 80 = 400.
				Width += valuePlaceHolderNode.Block.CalcWidth(valuePlaceHolderNode) - LeftBlockWidth;

				Height = 10 + valuePlaceHolderNode.Block.CalcHeight(valuePlaceHolderNode);

				var connector = FindConnector(ConnectAreaId.Parameter);
				// Operand coordinates are absolute: this block's Left plus the connector offset,
				// and this block's Top plus 3.
				valuePlaceHolderNode.Block.Left = Left + connector.Area.Left;
				valuePlaceHolderNode.Block.Top = Top + 3;
				LeftBlockWidth = (int)valuePlaceHolderNode.Block.CalcWidth(valuePlaceHolderNode);

				// Runs before the assignee is placed, so the ValueToAssign connector already sits
				// past the new value operand.
				UpdateConnectorArea();
			}
			if (assigneePlaceHolderNode.Block != null)
			{
				// Compared against the default 80 still in RightBlockWidth: a 120-wide assignee
				// adds 40, so Width goes from 400 to 440.
				Width += assigneePlaceHolderNode.Block.CalcWidth(assigneePlaceHolderNode) - RightBlockWidth;

				// If both operands exist, this height overwrites the one computed from the value
				// block.
				Height = 10 + assigneePlaceHolderNode.Block.CalcHeight(assigneePlaceHolderNode);

				var connector = FindConnector(ConnectAreaId.ValueToAssign);
				assigneePlaceHolderNode.Block.Left = Left + connector.Area.Left;
				assigneePlaceHolderNode.Block.Top = Top + 3;
				RightBlockWidth = (int)assigneePlaceHolderNode.Block.CalcWidth(assigneePlaceHolderNode);

				UpdateConnectorArea();
			}

		}
		/// <summary>
		/// On dispose, clears bindings on both parameter point properties, then hands off to the
		/// base class.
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
