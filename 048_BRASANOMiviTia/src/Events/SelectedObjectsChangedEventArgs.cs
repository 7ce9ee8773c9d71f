/*
 * Event data that carries the selected property objects as a list.
 */
using System;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;

namespace BRASANO.MiviTia.Events
{
    public class SelectedObjectsChangedEventArgs : EventArgs
    {
        public IList<IPropertyObject> Selected { get; set; }
    }
}
