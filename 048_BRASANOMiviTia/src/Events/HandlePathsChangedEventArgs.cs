/*
 * Event data that carries the affected handle paths as an enumerable.
 */
using System;
using System.Collections.Generic;
using BRASANO.MiviTia.Models;

namespace BRASANO.MiviTia.Events
{
    public class HandlePathsChangedEventArgs : EventArgs
    {
        public IEnumerable<HandlePath> HandlePaths { get; set; }
    }
}
