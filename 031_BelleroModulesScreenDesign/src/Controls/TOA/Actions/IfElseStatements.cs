using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using Models;

    /// <summary>
    /// It is responsible for operating internal statements when condition is not satisfied.
    /// </summary>
    public sealed class IfElseStatements : AbstractBlock
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="IfElseStatements"/> class.
        /// </summary>
        static IfElseStatements()
        {
            // Routes template lookup to the IfElseStatements style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(IfElseStatements),
                new FrameworkPropertyMetadata(typeof(IfElseStatements)));

            backgroundBrush = new SolidColorBrush(Color.FromRgb(153, 136, 240));
            foregroundBrush = new SolidColorBrush(Colors.White);

            // The colors match IfDo so the else part reads as part of the same statement.
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfElseStatements"/> class.
        /// </summary>
        public IfElseStatements()
        {
            // The Bottom connector at y = 16 sits inside the 20-high strip rather than on its edge
            // at 20.
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 16)));

            // This is a thin 120x20 strip with no Top connector, so nothing can attach above it.
            this.Width = 120.0;
            this.Height = 20.0;

            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether this instance is block.
        /// </summary>
        public override bool IsBlock => false;

        /// <summary>
        /// ConnectorOperator's backgroud color
        /// </summary>
        protected override System.Windows.Media.Brush BackgroundBrush => backgroundBrush;

        /// <summary>
        /// ConnectorOperator's text color
        /// </summary>
        protected override System.Windows.Media.Brush ForegroundBrush => foregroundBrush;
        #endregion
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;
    }
}
