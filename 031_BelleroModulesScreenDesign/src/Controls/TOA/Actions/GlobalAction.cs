using Bellero.Modules.ScreenDesign.Controls.TOA.Models;
using System.Windows;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    /// <summary>
    /// Represents a global action block.
    /// </summary>
    public sealed class GlobalAction : AbstractBlock
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(string),
            typeof(GlobalAction),
            new PropertyMetadata(string.Empty));

        private static readonly Brush backgroundBrush;

        private static readonly Brush foregroundBrush;

        /// <summary>
        /// Initializes static members of the <see cref="GlobalAction"/> class.
        /// </summary>
        static GlobalAction()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(GlobalAction),
                new FrameworkPropertyMetadata(typeof(GlobalAction)));

            backgroundBrush = new SolidColorBrush(Color.FromRgb(73, 164, 244));
            foregroundBrush = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalAction"/> class.
        /// </summary>
        public GlobalAction()
        {
            // A single output connector on the left edge at half height, so this block plugs into
            // a container's parameter slot.
            AddConnector(new Connector(ConnectAreaId.Parameter, true, new Point(0, 20)));
            Width = 160;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }

        /// <summary>
        /// Gets or sets value.
        /// </summary>
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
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

        /// <summary>
        /// Calculate height.
        /// </summary>
        /// <param name="node"><see cref="BlockNode"/>.</param>
        /// <returns>Calculated height.</returns>
        internal override double CalcHeight(BlockNode node)
        {
            // Fixed size, matching the constructor, whatever the node holds; a container uses it
            // to size itself.
            return 40;
        }

        /// <summary>
        /// Calculate width.
        /// </summary>
        /// <param name="node"><see cref="BlockNode"/>.</param>
        /// <returns>Calculated width.</returns>
        internal override double CalcWidth(BlockNode node)
        {
            // Must match the 160 set in the constructor, or a container would size itself to a
            // width this block does not have.
            return 160;
        }
    }
}
