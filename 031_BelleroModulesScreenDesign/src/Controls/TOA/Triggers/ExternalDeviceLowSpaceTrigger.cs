/*
 * Defines a fixed-size trigger block, 350 by 40, whose only connector is the bottom one at (20,
 * 40). It adds no layout of its own, so its layout and comment handling come from
 * AbstractTriggerBlock.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    using System.Windows;

    using Models;

    /// <summary>
    /// Represents a external device low space trigger.
    /// </summary>
    public sealed class ExternalDeviceLowSpaceTrigger : AbstractTriggerBlock
    {
        #region Fields

        private static readonly int baseWidth;

        #endregion Fields

        #region Constructors

        static ExternalDeviceLowSpaceTrigger()
        {
            baseWidth = 350;

            // Makes WPF look up this class's own default style rather than the base class's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExternalDeviceLowSpaceTrigger), new FrameworkPropertyMetadata(typeof(ExternalDeviceLowSpaceTrigger)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalDeviceLowSpaceTrigger"/> class.
        /// </summary>
        public ExternalDeviceLowSpaceTrigger()
        {
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            this.Width = baseWidth;
            this.Height = 40;
            this.Fill = BackgroundBrush;
            this.Foreground = ForegroundBrush;
        }

        #endregion Constructors
    }
}
