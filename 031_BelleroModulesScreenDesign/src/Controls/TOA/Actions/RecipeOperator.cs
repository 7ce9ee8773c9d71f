using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using Models;

    /// <summary>
    /// "Recipe" operator
    /// </summary>
    public sealed class RecipeOperator : AbstractBlock
    {
        #region Constructors

        /// <summary>
        /// Initializes static members of the <see cref="RecipeOperator" /> class.
        /// </summary>
        static RecipeOperator()
        {
            // ContentsVisibility starts Hidden until it is bound or set.
            ContentsVisibilityProperty = DependencyProperty.Register(
                nameof(ContentsVisibility),
                typeof(Visibility),
                typeof(RecipeOperator),
                new PropertyMetadata(Visibility.Hidden));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RecipeOperator),
                new FrameworkPropertyMetadata(typeof(RecipeOperator)));

            // Freezing makes the brush read-only so one static instance serves every block.
            var backgroundBrush = new SolidColorBrush(Color.FromRgb(193, 159, 3));
            if (backgroundBrush.CanFreeze)
            {
                backgroundBrush.Freeze();
            }

            RecipeOperator.backgroundBrush = backgroundBrush;

            var foregroundBrush = new SolidColorBrush(Colors.White);
            if (foregroundBrush.CanFreeze)
            {
                foregroundBrush.Freeze();
            }

            RecipeOperator.foregroundBrush = foregroundBrush;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeOperator" /> class.
        /// </summary>
        public RecipeOperator()
        {
            // Top and Bottom links at x = 20 keep the block aligned in a vertical stack.
            this.AddConnector(new Connector(ConnectAreaId.Top, false, new Point(20, 0)));
            this.AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20, 40)));

            // The size is fixed at 230x40.
            this.Width = 230;
            this.Height = 40;

            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Visibility of Content Picture
        /// </summary>
        public Visibility ContentsVisibility
        {
            get => (Visibility)GetValue(ContentsVisibilityProperty);
            set => SetValue(ContentsVisibilityProperty, value);
        }

        /// <summary>
        /// ConnectorOperator's backgroud color
        /// </summary>
        protected override Brush BackgroundBrush => backgroundBrush;

        /// <summary>
        /// ConnectorOperator's text color
        /// </summary>
        protected override Brush ForegroundBrush => foregroundBrush;
        #endregion

        #region Methods

        /// <summary>
        /// When disposing, remove dependent binding to free the memory occupied by the block.
        /// (removing binding in destructor is not available because binding processing is executing)
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The binding is cleared only on explicit dispose, because the finalizer path runs
            // when binding work may be in progress.
            if (disposing)
            {
                // releasing target...
                BindingOperations.ClearBinding(this, RecipeOperator.ContentsVisibilityProperty);
            }

            // Base disposal runs last, after this block's own binding has been released.
            base.Dispose(disposing);
        }

        #endregion
        public static readonly DependencyProperty ContentsVisibilityProperty;
        private static readonly Brush backgroundBrush;
        private static readonly Brush foregroundBrush;
    }
}
