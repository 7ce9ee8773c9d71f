/*
 * Defines a fixed 200-by-40 block for the design surface, with a top connector, a bottom connector
 * and no parameter slot. The static constructor runs before the first instance is built, so the
 * brush fields the instance constructor reads are already frozen and set.
 */
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using Models;

    /// <summary>
    /// It is responsible for launching the control panel.
    /// </summary>
    public sealed class LaunchControlPanelOperator : AbstractBlock
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="LaunchControlPanelOperator"/> class.
        /// </summary>
        static LaunchControlPanelOperator()
        {
            // Points WPF at the implicit style whose key is this type, giving the block its own
            // template.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LaunchControlPanelOperator),
                new FrameworkPropertyMetadata(typeof(LaunchControlPanelOperator)));

            var backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            if (backgroundBrush.CanFreeze)
            {
                backgroundBrush.Freeze();
            }

            // Assigned through the class name because the local variable of the same name hides
            // the readonly field.
            LaunchControlPanelOperator.backgroundBrush = backgroundBrush;

            var foregroundBrush = new SolidColorBrush(Colors.White);
            if (foregroundBrush.CanFreeze)
            {
                foregroundBrush.Freeze();
            }

            LaunchControlPanelOperator.foregroundBrush = foregroundBrush;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LaunchControlPanelOperator"/> class.
        /// </summary>
        public LaunchControlPanelOperator()
        {
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            // Placed at y 40, the same as Height, so the connector sits on the lower edge.
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));

            this.Width = 200;
            this.Height = 40;

            // The brush properties return the static fields, so every instance shares the same two
            // brush objects.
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
