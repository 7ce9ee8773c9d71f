/*
 * A trigger block with no bindable values of its own. It registers its own default style key, adds
 * one Bottom connector at (20, 40) and takes a 150 by 40 size, with the width read from the static
 * baseWidth field.
 */
using System.Windows;

using Bellero.Modules.ScreenDesign.Controls.TOA.Models;

namespace Bellero.Modules.ScreenDesign.Controls.TOA.Triggers
{
    public sealed class RuntimeApplicationTrigger : AbstractTriggerBlock
    {
        private static readonly int baseWidth = 150;

        static RuntimeApplicationTrigger()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RuntimeApplicationTrigger), new FrameworkPropertyMetadata(typeof(RuntimeApplicationTrigger)));
        }

        public RuntimeApplicationTrigger()
        {
            AddConnector(new Connector(ConnectAreaId.Bottom, true, new Point(20.0, 40.0)));
            Width = baseWidth;
            Height = 40;
            Fill = BackgroundBrush;
            Foreground = ForegroundBrush;
        }
    }
}
