using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using Models;

    /// <summary>
    /// It is responsible for acting on the runtime application.
    /// </summary>
    public sealed class RuntimeApplicationOperator : AbstractBlock
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="RuntimeApplicationOperator"/> class.
        /// </summary>
        static RuntimeApplicationOperator()
        {
            // Routes template lookup to this block's own style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RuntimeApplicationOperator),
                new FrameworkPropertyMetadata(typeof(RuntimeApplicationOperator)));

            backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            foregroundBrush = new SolidColorBrush(Colors.White);

            // Freezing makes the brush read-only so one static instance serves every block.
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeApplicationOperator"/> class.
        /// </summary>
        public RuntimeApplicationOperator()
        {
            // The Bottom connector assumes a height of 40, but this constructor sets no Width or
            // Height, so the size comes from the base or the style.
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));

            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }

        #endregion

        #region Properties

        /// <summary>
        /// ConnectorOperator's backgroud color
        /// </summary>
        protected override Brush BackgroundBrush => backgroundBrush;

        /// <summary>
        /// ConnectorOperator's text color
        /// </summary>
        protected override Brush ForegroundBrush => foregroundBrush;
        #endregion
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;
    }
}
