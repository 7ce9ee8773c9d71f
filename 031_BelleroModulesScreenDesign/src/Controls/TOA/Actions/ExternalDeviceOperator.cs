/*
 * Defines a fixed 310 by 40 statement block with only Top and Bottom connectors and no operand
 * slots, so it never rearranges children. Its frozen brushes are created once in the static
 * constructor and shared.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
	using System.Windows;
	using System.Windows.Media;

	using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

	/// <summary>
	/// 外部デバイス演算子を表すクラスです。
	/// </summary>
	public sealed class ExternalDeviceOperator : AbstractBlock
	{
		/// <summary>
		/// 外部デバイス演算子の背景色
		/// </summary>
		private static readonly Brush backgroundBrush;

		/// <summary>
		/// 外部デバイス演算子の文字色
		/// </summary>
		private static readonly Brush foregroundBrush;

		/// <summary>
		/// <see cref="ExternalDeviceOperator"/> 型のスタティック コンストラクタです。
		/// </summary>
		static ExternalDeviceOperator()
		{
			// Registers this type as its own default style key for WPF style lookup.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExternalDeviceOperator), new FrameworkPropertyMetadata(typeof(ExternalDeviceOperator)));

			var brush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
			// Freezing makes the brush read-only so one object can serve every instance; CanFreeze
			// prevents the exception Freeze would throw otherwise.
			if (brush.CanFreeze)
				brush.Freeze();
			backgroundBrush = brush;
			var white = new SolidColorBrush(Colors.White);
			if (white.CanFreeze)
				white.Freeze();
			foregroundBrush = white;
		}

		/// <summary>
		/// <see cref="ExternalDeviceOperator"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public ExternalDeviceOperator()
		{
			// Both connectors sit 20 units in from the left, with Bottom at y 40 on the lower edge
			// of the fixed height.
			this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
			this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
			this.Fill = this.BackgroundBrush;
			this.Foreground = this.ForegroundBrush;
			// The width is set once here, and nothing in this class recalculates it.
			this.Width = 310;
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
