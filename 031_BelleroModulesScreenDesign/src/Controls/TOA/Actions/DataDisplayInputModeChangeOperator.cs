/*
 * Defines a fixed 300 by 40 statement block with only top and bottom connectors, so it chains with
 * other statements but takes no operands. Its two brushes are built and frozen once and shared by
 * every instance.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
	using System.Windows;
	using System.Windows.Media;

	using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

	/// <summary>
	/// データ表示入力モード変更演算子を表すクラスです。
	/// </summary>
	public sealed class DataDisplayInputModeChangeOperator : AbstractBlock
	{
		/// <summary>
		/// データ表示入力モード変更演算子の背景色
		/// </summary>
		private static readonly Brush backgroundBrush;

		/// <summary>
		/// データ表示入力モード変更演算子の文字色
		/// </summary>
		private static readonly Brush foregroundBrush;

		/// <summary>
		/// <see cref="DataDisplayInputModeChangeOperator"/> 型のスタティック コンストラクタです。
		/// </summary>
		static DataDisplayInputModeChangeOperator()
		{
			// Registers this type as its own default style key, so WPF picks the style meant for
			// it.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataDisplayInputModeChangeOperator), new FrameworkPropertyMetadata(typeof(DataDisplayInputModeChangeOperator)));

			var brush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
			// Freezing makes the shared brush read-only, so WPF can reuse it across instances
			// without tracking changes. The CanFreeze check avoids the exception that Freeze
			// throws on a brush that can't be frozen.
			if (brush.CanFreeze)
				brush.Freeze();
			backgroundBrush = brush;
			var white = new SolidColorBrush(Colors.White);
			if (white.CanFreeze)
				white.Freeze();
			foregroundBrush = white;
		}

		/// <summary>
		/// <see cref="DataDisplayInputModeChangeOperator"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DataDisplayInputModeChangeOperator()
		{
			// Top and Bottom sit 20 units in from the left, on the block's upper and lower edges.
			this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
			this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
			this.Width = 300;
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
	}
}
