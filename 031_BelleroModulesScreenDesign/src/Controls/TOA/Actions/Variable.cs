namespace Bellero.Modules.ScreenDesign.Controls.TOA.Actions
{
    using System.Windows;
    using System.Windows.Media;
    using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

    /// <summary>
    /// The block of a variable (a project variable, screen object, target, alarm, recipe or
    /// logging item): it plugs into a parameter slot and has no children.
    /// </summary>
    public sealed class Variable : AbstractBlock
    {
        private static readonly Brush backgroundBrush = new SolidColorBrush(Color.FromRgb(73, 164, 244));

        private static readonly Brush foregroundBrush = new SolidColorBrush(Colors.White);

        static Variable()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Variable), new FrameworkPropertyMetadata(typeof(Variable)));
            FreezeHelper.FreezeFreezable(backgroundBrush);
            FreezeHelper.FreezeFreezable(foregroundBrush);
        }

        public Variable()
        {
            // A source connector on the left edge, at half the height, as the other value blocks.
            this.AddConnector(new Connector(ConnectAreaId.Parameter, true, new Point(0, 20)));
            this.Width = 180;
            this.Height = 40;
            this.Fill = this.BackgroundBrush;
            this.Foreground = this.ForegroundBrush;
        }

        protected override Brush BackgroundBrush => backgroundBrush;

        protected override Brush ForegroundBrush => foregroundBrush;
    }
}
