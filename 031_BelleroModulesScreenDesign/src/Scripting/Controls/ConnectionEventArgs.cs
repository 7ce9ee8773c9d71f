/*
 * Routed event data for connection changes: two lists, one for added and one for removed
 * connections, each created empty per instance, plus a settable Task; only this assembly can
 * construct it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public class ConnectionEventArgs : RoutedEventArgs
    {
        public Task Task { get; set; }

        public IList<ConnectionEventData> ConnectionData { get; } = new List<ConnectionEventData>();

        public IList<ConnectionEventData> DisconnectionData { get; } = new List<ConnectionEventData>();

        internal ConnectionEventArgs()
        {
        }
    }
}
