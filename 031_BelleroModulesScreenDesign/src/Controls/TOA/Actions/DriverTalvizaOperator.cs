/*
 * Defines a fixed 230 by 40 statement block with only top and bottom connectors and no operand
 * slots. The static constructor builds and freezes one background brush and one white foreground
 * brush that every instance shares.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
	using System.Windows;
	using System.Windows.Media;

	using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

	/// <summary>
	/// アズビルプロトコル用ドライバー演算子を表すクラスです。
	/// </summary>
	public sealed class DriverTalvizaOperator : AbstractBlock
	{
		/// <summary>
		/// アズビルプロトコル用ドライバー演算子の背景色
		/// </summary>
		private static readonly Brush backgroundBrush;

		/// <summary>
		/// アズビルプロトコル用ドライバー演算子の文字色
		/// </summary>
		private static readonly Brush foregroundBrush;


		/// <summary>
		/// <see cref="DriverTalvizaOperator"/> 型のスタティック コンストラクタです。
		/// </summary>
		static DriverTalvizaOperator()
		{
			// Registers this type as its own default style key for WPF style lookup.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DriverTalvizaOperator), new FrameworkPropertyMetadata(typeof(DriverTalvizaOperator)));
			var brush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
			// Freezing makes the brush read-only and shareable across instances, and CanFreeze
			// guards against the exception Freeze throws on a brush that can't be frozen.
			if (brush.CanFreeze)
				brush.Freeze();
			backgroundBrush = brush;
			var white = new SolidColorBrush(Colors.White);
			if (white.CanFreeze)
				white.Freeze();
			foregroundBrush = white;
		}

		/// <summary>
		/// <see cref="DriverTalvizaOperator"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DriverTalvizaOperator()
		{
			// Bottom starts at y 40, the block's fixed height, so it sits on the lower edge.
			this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
			this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
			this.Width = 230;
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
