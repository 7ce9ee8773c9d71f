/*
 * Event data that pairs one handle-path layer with the HandlePathLayersChangedAction value
 * reported with it.
 */
using System;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Models;

namespace BRASANO.MiviTia.Events
{
    public class HandlePathLayersChangedEventArgs : EventArgs
    {
        public HandlePathLayersChangedAction Action { get; set; }

        public IHandlePathLayer HandlePathLayer { get; set; }
    }
}
