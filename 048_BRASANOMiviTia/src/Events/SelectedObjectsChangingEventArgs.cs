/*
 * Selection event data with a settable IsCancel flag and the list of selected property objects;
 * the code that raises it decides what IsCancel does.
 */
using System;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;

namespace BRASANO.MiviTia.Events
{
    public class SelectedObjectsChangingEventArgs : EventArgs
    {
        public bool IsCancel { get; set; }

        public IList<IPropertyObject> Selected { get; set; }
    }
}
