/*
 * Defines a fixed 480-by-120 block for the design surface, taller than the 40-high blocks, with a
 * connector on its top edge and one on its bottom edge. Shared brushes are built once in the
 * static constructor and reused by each instance. Sizing and child handling come from
 * AbstractBlock, since none of them are overridden here.
 */
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using Models;

    /// <summary>
    /// It is responsible for launching an application.
    /// </summary>
    public sealed class LaunchApplicationOperator : AbstractBlock
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="LaunchApplicationOperator"/> class.
        /// </summary>
        static LaunchApplicationOperator()
        {
            // Without this override the control would keep the base type's default style key and
            // its template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LaunchApplicationOperator),
                new FrameworkPropertyMetadata(typeof(LaunchApplicationOperator)));

            var backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            // Freezing lets one brush serve every instance without change tracking; CanFreeze
            // keeps Freeze from throwing.
            if (backgroundBrush.CanFreeze)
            {
                backgroundBrush.Freeze();
            }

            LaunchApplicationOperator.backgroundBrush = backgroundBrush;

            var foregroundBrush = new SolidColorBrush(Colors.White);
            if (foregroundBrush.CanFreeze)
            {
                foregroundBrush.Freeze();
            }

            LaunchApplicationOperator.foregroundBrush = foregroundBrush;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LaunchApplicationOperator"/> class.
        /// </summary>
        public LaunchApplicationOperator()
        {
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            // The y of 120 must track Height below; changing one without the other leaves the
            // connector off the bottom edge.
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 120)));

            this.Width = 480;
            this.Height = 120;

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
