/*
 * Defines a fixed-size trigger block, 374 by 40, with a single bottom connector at (20, 40). It
 * overrides no layout, so sizing of a WhenDo and comment handling come from AbstractTriggerBlock.
 */
namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    using System.Windows;

    using Models;

    /// <summary>
    /// Represents a low space internal trigger block.
    /// </summary>
    public sealed class LowSpaceInternalTrigger : AbstractTriggerBlock
    {
        #region Fields

        private static readonly int baseWidth;

        #endregion Fields

        #region Constructors

        static LowSpaceInternalTrigger()
        {
            baseWidth = 374;

            // Makes WPF apply the default style keyed by this class.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LowSpaceInternalTrigger), new FrameworkPropertyMetadata(typeof(LowSpaceInternalTrigger)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LowSpaceInternalTrigger"/> class.
        /// </summary>
        public LowSpaceInternalTrigger()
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
