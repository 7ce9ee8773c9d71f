// Stand-in for Xceed.Wpf.Toolkit.Core.CancelRoutedEventArgs (outside library, not served by NuGet): a routed event
// whose handlers can cancel what it announces.
using System.Windows;

namespace Xceed.Wpf.Toolkit.Core
{
    public delegate void CancelRoutedEventHandler(object sender, CancelRoutedEventArgs e);

    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public CancelRoutedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }

        public bool Cancel { get; set; }
    }
}
