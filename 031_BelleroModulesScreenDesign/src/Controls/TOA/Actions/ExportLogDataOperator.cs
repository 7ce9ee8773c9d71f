/*
 * Defines a wide 500 by 40 statement block that links only to the statements above and below it
 * through its Top and Bottom connectors. It overrides no layout or connection logic, so its size
 * stays fixed.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
	using System.Windows;
	using System.Windows.Media;

	using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

	/// <summary>
	/// ログエクスポート演算子を表すクラスです。
	/// </summary>
	public sealed class ExportLogDataOperator : AbstractBlock
	{
		/// <summary>
		/// ログエクスポート演算子の背景色
		/// </summary>
		private static readonly Brush backgroundBrush;

		/// <summary>
		/// ログエクスポート演算子の文字色
		/// </summary>
		private static readonly Brush foregroundBrush;

		/// <summary>
		/// <see cref="ExportLogDataOperator"/> 型のスタティック コンストラクタです。
		/// </summary>
		static ExportLogDataOperator()
		{
			// Registers this type as its own default style key, so WPF applies the style meant for
			// this block.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExportLogDataOperator), new FrameworkPropertyMetadata(typeof(ExportLogDataOperator)));

			var brush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
			// Freezing makes the brush read-only and shareable by every instance; the CanFreeze
			// check avoids the exception Freeze throws otherwise.
			if (brush.CanFreeze)
				brush.Freeze();
			backgroundBrush = brush;
			var white = new SolidColorBrush(Colors.White);
			if (white.CanFreeze)
				white.Freeze();
			foregroundBrush = white;
		}

		/// <summary>
		/// <see cref="ExportLogDataOperator"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ExportLogDataOperator()
		{
			this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
			this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
			this.Fill = this.BackgroundBrush;
			this.Foreground = this.ForegroundBrush;
			// The size stays 500 by 40 because nothing in this class changes it after
			// construction.
			this.Width = 500;
			this.Height = 40;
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
