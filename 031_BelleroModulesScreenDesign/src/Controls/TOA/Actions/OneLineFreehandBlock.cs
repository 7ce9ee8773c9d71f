/*
 * A one-line statement block fixed at 700 × 40, with a top and a bottom connector. It holds two
 * string dependency properties, LuaScript and Statements, both null by default. It has no child
 * slots or layout logic of its own, so its size never changes after construction.
 */
#region Usings

using System.Windows;
using System.Windows.Media;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

#endregion

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    public class OneLineFreehandBlock : AbstractBlock
    {
        #region Properties

        public static readonly DependencyProperty LuaScriptProperty =
            DependencyProperty.Register(nameof(LuaScript), typeof(string), typeof(OneLineFreehandBlock),
				new PropertyMetadata(null));

		public static readonly DependencyProperty StatementsProperty =
			DependencyProperty.Register(nameof(Statements), typeof(string), typeof(OneLineFreehandBlock),
                new PropertyMetadata(null));

        /// <summary>
        /// Brushes are static and shared by every instance. The static constructor freezes them.
        /// </summary>
        private static readonly Brush backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
        private static readonly Brush foregroundBrush = new SolidColorBrush(Colors.White);

        public string  LuaScript
        {
            get => (string)this.GetValue(LuaScriptProperty);
            set => this.SetValue(LuaScriptProperty, value);
        }

        public string Statements
		{
			get => (string)this.GetValue(StatementsProperty);
			set => this.SetValue(StatementsProperty, value);
		}

		protected override Brush BackgroundBrush => backgroundBrush;
        protected override Brush ForegroundBrush => foregroundBrush;

        #endregion 

        #region Constructors

        static OneLineFreehandBlock()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(OneLineFreehandBlock), new FrameworkPropertyMetadata(typeof(OneLineFreehandBlock)));
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public OneLineFreehandBlock()
        {
            // Both connectors are at x 20: one on the top edge and one at y 40, which matches the
            // block's Height.
            AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            this.Width = 700;
            this.Height = 40;
			this.Fill = BackgroundBrush;
            this.Foreground = ForegroundBrush;
        }

        #endregion
    }
}
