namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    using System.Windows;

    using Models;

    /// <summary>
    /// Represents a alarm occurence trigger block.
    /// </summary>
    public sealed class AlarmOccurrenceTrigger : AbstractTriggerBlock
    {
        #region Constructors

        /// <summary>
        /// Links this type to its own default style in the theme.
        /// </summary>
        static AlarmOccurrenceTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AlarmOccurrenceTrigger), new FrameworkPropertyMetadata(typeof(AlarmOccurrenceTrigger)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmOccurrenceTrigger"/> class.
        /// </summary>
        public AlarmOccurrenceTrigger()
        {
            // The only connector is the bottom one at (20, 40), the same as the block height; this
            // trigger takes no parameters.
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            this.Width = 450;
            this.Height = 40;
            this.Fill = BackgroundBrush;
            this.Foreground = ForegroundBrush;
        }

        #endregion Constructors
    }
}
