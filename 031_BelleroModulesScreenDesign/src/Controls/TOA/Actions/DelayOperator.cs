/*
 * Defines a 130 by 40 statement block with one operand slot on its right edge, at the Parameter
 * connector. ConnectChild offers any dropped block to that slot only. UpdateLayout places child 0
 * flush against the right edge and matches the heights of the two blocks.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
	using System.Windows;
	using System.Windows.Media;

	using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

	/// <summary>
	/// 遅延演算子を表すクラスです。
	/// </summary>
	public sealed class DelayOperator : AbstractBlock
	{
		/// <summary>
		/// 遅延演算子の基準となる横幅
		/// </summary>
		private const int baseWidth = 130;

		/// <summary>
		/// 遅延演算子の背景色
		/// </summary>
		private static readonly Brush backgroundBrush;

		/// <summary>
		/// 遅延演算子の文字色
		/// </summary>
		private static readonly Brush foregroundBrush;

		/// <summary>
		/// <see cref="DelayOperator"/> 型のスタティック コンストラクタです。
		/// </summary>
		static DelayOperator()
		{
			// Gives this type its own default style key for WPF style lookup.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DelayOperator), new FrameworkPropertyMetadata(typeof(DelayOperator)));

			var brush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
			if (brush.CanFreeze)
				brush.Freeze();
			backgroundBrush = brush;
			var white = new SolidColorBrush(Colors.White);
			if (white.CanFreeze)
				white.Freeze();
			foregroundBrush = white;
		}

		/// <summary>
		/// <see cref="DelayOperator"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DelayOperator()
		{
			this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
			this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
			// Placing the slot at x = baseWidth puts it on the block's right edge, which is where
			// UpdateLayout also puts the operand.
			this.AddConnector(new Connector(ConnectAreaId.Parameter, false, new Point(baseWidth, 20), BlockValidator.NoConditionValidator));

			this.Width = 130;
			this.Height = 40;
			this.Fill = this.BackgroundBrush;
			this.Foreground = this.ForegroundBrush;
		}

		/// <summary>
		/// 背景色を取得します。
		/// </summary>
		protected override Brush BackgroundBrush => backgroundBrush;

		/// <summary>
		/// 文字色を取得します。
		/// </summary>
		protected override Brush ForegroundBrush => foregroundBrush;

		internal override void ConnectChild(AbstractBlock target)
		{
			var connector = this.GetSourceConnector(target);
			if ((target != null) && (connector != null))
			{
				var parameterConnector = this.FindConnector(ConnectAreaId.Parameter);
				if (parameterConnector != null)
				{
					this.AssignConnectedBlocks(connector, target, parameterConnector);
				}
			}
		}

		/// <summary>
		/// There is only one slot, so every area maps to child index 0.
		/// </summary>
		internal override int GetIndexOfChildPlaceHolder(ConnectAreaId areaId)
		{
			var placeHolderIndex = 0;
			return placeHolderIndex;
		}

		internal override void UpdateConnectorArea()
		{
			// Null-conditional calls skip a connector that isn't registered. Parameter follows
			// Width, so it stays on the right edge.
			this.FindConnector(ConnectAreaId.Bottom)?.UpdatePosition(new Point(20, this.Height));
			this.FindConnector(ConnectAreaId.Parameter)?.UpdatePosition(new Point(this.Width, 20));
		}

		internal override void UpdateLayout(BlockNode node)
		{
			// Returns without change when there is no child node; otherwise the block is reset to
			// 130 by 40 before the operand is fitted.
			if (node.Children.Count < 1)
			{
				return;
			}

			var node1 = node.Children[0].ToBlockNode();
			this.Width = 130;
			this.Height = 40;
			if ((node1 != null) && (node1.Block != null))
			{
				// The operand starts exactly at this block's right edge and is aligned to its top.
				node1.Block.Left = this.Left + this.Width;
				node1.Block.Top = this.Top;
				// Heights are matched both ways: a 30-high operand is stretched to 40, while a
				// 60-high operand makes this block 60. Equal heights take the else branch and
				// leave the value unchanged.
				if (this.Height > node1.Block.CalcHeight(node1))
				{
					node1.Block.Height = this.Height;
				}
				else
				{
					this.Height = node1.Block.CalcHeight(node1);
				}
			}
		}
	}
}
