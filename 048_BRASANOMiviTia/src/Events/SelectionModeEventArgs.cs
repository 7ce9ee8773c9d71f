/*
 * Event data that carries the new ObjectSelectionMode.
 */
using System;
using Bellero.SharedInterfaces.Defines;

namespace BRASANO.MiviTia.Events
{
    public class SelectionModeEventArgs : EventArgs
    {
        public ObjectSelectionMode NewMode { get; set; }
    }
}
