using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using Models;

    /// <summary>
    /// It is responsible for operating internal statements when condition is satisfied.
    /// </summary>
    public sealed class IfDo : AbstractBlock
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="IfDo"/> class.
        /// </summary>
        static IfDo()
        {
            // ElseVisibility starts Hidden, so the else part shows only once something sets it to
            // another value.
            ElseVisibilityProperty = DependencyProperty.Register(
           nameof(ElseVisibility),
           typeof(Visibility),
           typeof(IfDo),
           new PropertyMetadata(Visibility.Hidden));

            // IfSize and StatementsSize both default to 40.
            IfSizeProperty = DependencyProperty.Register(
            nameof(IfSize),
            typeof(double),
            typeof(IfDo),
            new PropertyMetadata(40.0d));

            StatementsSizeProperty = DependencyProperty.Register(
            nameof(StatementsSize),
            typeof(double),
            typeof(IfDo),
            new PropertyMetadata(40.0d));

            backgroundBrush = new SolidColorBrush(Color.FromRgb(153, 136, 240));
            foregroundBrush = new SolidColorBrush(Colors.White);

            // Brushes are frozen so the static instances can be shared across all IfDo blocks.
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);

            // Routes template lookup to the IfDo style rather than the base block's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(IfDo),
                new FrameworkPropertyMetadata(typeof(IfDo)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfDo"/> class.
        /// </summary>
        public IfDo()
        {
            // The initial 40x100 frame matches the Bottom connector at y = 100 below.
            this.Width = 40.0d;
            this.Height = 100.0d;

            // IfDo has no Top connector, so the only link is outgoing from the bottom.
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 100)));

            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }

        #endregion

        #region Properties

        /// <summary>
        /// It indicates visibility of the else part.
        /// </summary>
        public Visibility ElseVisibility
        {
            get { return (Visibility)GetValue(ElseVisibilityProperty); }
            set { SetValue(ElseVisibilityProperty, value); }
        }

        /// <summary>
        /// It indicates height of block.
        /// </summary>
        public double IfSize
        {
            get { return (double)GetValue(IfSizeProperty); }
            set { SetValue(IfSizeProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is block.
        /// </summary>
        public override bool IsBlock => false;

        /// <summary>
        /// It indicates height of block.
        /// </summary>
        public double StatementsSize
        {
            get { return (double)GetValue(StatementsSizeProperty); }
            set { SetValue(StatementsSizeProperty, value); }
        }
        #endregion
        /// <summary>
        /// ConnectorOperator's backgroud color
        /// </summary>
        protected override Brush BackgroundBrush => backgroundBrush;

        /// <summary>
        /// ConnectorOperator's text color
        /// </summary>
        protected override Brush ForegroundBrush => foregroundBrush;

        #region Methods

        /// <summary>
        /// Update connector area.
        /// </summary>
        internal override void UpdateConnectorArea()
        {
            // FindConnector is not null-checked here; the constructor always adds a Bottom
            // connector, so it is found unless that connector is removed.
            this.FindConnector(ConnectAreaId.Bottom).UpdatePosition(new Point(20, this.Height));
        }
        #endregion

        #region Dependency properties
        /// <summary>
        /// Identifies the <see cref="ElseVisibility" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ElseVisibilityProperty;

        /// <summary>
        /// Identifies the <see cref="IfSize" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty IfSizeProperty;

        /// <summary>
        /// Identifies the <see cref="StatementsSize" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty StatementsSizeProperty;
        #endregion
        /// <summary>
        /// baseWidth matches the 40-unit width set in the constructor.
        /// </summary>
        private const int baseWidth = 40;
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;
    }
}
