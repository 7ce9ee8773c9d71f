/*
 * Event data that carries one scale value as a double.
 */
using System;

namespace BRASANO.MiviTia.Events
{
    public class SelectedScaleValueChangedEventArgs : EventArgs
    {
        public double Scale { get; set; }
    }
}
