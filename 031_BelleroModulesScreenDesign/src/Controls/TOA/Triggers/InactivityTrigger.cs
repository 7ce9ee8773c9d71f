namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    using System.Windows;

    using Models;

    /// <summary>
    /// Represents a inactivity trigger block.
    /// </summary>
    public sealed class InactivityTrigger : AbstractTriggerBlock
    {
        #region Constructors

        static InactivityTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InactivityTrigger), new FrameworkPropertyMetadata(typeof(InactivityTrigger)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InactivityTrigger"/> class.
        /// </summary>
        public InactivityTrigger()
        {
            // A bottom connector only. The 180 width is fixed and the block has no parameters to
            // lay out.
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            this.Width = 180;
            this.Height = 40;
            this.Fill = BackgroundBrush;
            this.Foreground = ForegroundBrush;
        }

        #endregion Constructors
    }
}
