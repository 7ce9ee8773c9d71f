/*
 * A trigger block with no bindable values of its own. It registers its own default style key, adds
 * one Bottom connector at (20, 40) and takes a fixed 300 by 40 size.
 */
using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class PhysicalKeyTrigger : AbstractTriggerBlock
    {
        static PhysicalKeyTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PhysicalKeyTrigger), new FrameworkPropertyMetadata(typeof(PhysicalKeyTrigger)));
        }

        public PhysicalKeyTrigger()
        {
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 40.0)));
            Width = 300;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }
    }
}
