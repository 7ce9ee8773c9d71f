using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// Represents a slide frame change block.
    /// </summary>
    public sealed class SlideFrameChangeOperator : AbstractBlock
    {
        /// <summary>
        /// Same colour and sharing rule as the string assignment block; both brushes are frozen
        /// below when possible.
        /// </summary>
        private static readonly Brush backgroundBrush;

        private static readonly Brush foregroundBrush;

        /// <summary>
        /// Initializes static members of the <see cref="SlideFrameChangeOperator"/> class.
        /// </summary>
        static SlideFrameChangeOperator()
        {
            // Uses the style written for this type instead of the base block's default style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SlideFrameChangeOperator),
                new FrameworkPropertyMetadata(typeof(SlideFrameChangeOperator)));

            var brushBackground = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            // Freezing makes the shared brush read only and usable from any thread; CanFreeze is
            // checked because Freeze throws on a brush that cannot be frozen.
            if (brushBackground.CanFreeze)
            {
                brushBackground.Freeze();
            }
            backgroundBrush = brushBackground;

            var brushForeground = new SolidColorBrush(Colors.White);
            if (brushForeground.CanFreeze)
            {
                brushForeground.Freeze();
            }
            foregroundBrush = brushForeground;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SlideFrameChangeOperator"/> class.
        /// </summary>
        public SlideFrameChangeOperator()
        {
            // Only stacking connectors and no parameter slot, so this block takes no children and
            // keeps its fixed 270 by 40 size.
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));
            this.Width = 270;
            this.Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        /// <summary>
        /// Gets or sets background brush.
        /// </summary>
        protected override Brush BackgroundBrush
        {
            get { return backgroundBrush; }
        }

        /// <summary>
        /// Gets or sets foreground brush.
        /// </summary>
        protected override Brush ForegroundBrush
        {
            get { return foregroundBrush; }
        }
    }
}
