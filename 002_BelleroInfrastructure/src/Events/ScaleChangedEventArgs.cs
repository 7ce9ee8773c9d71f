/*
 * EventArgs carrying one double scale value, fixed at construction and not range-checked.
 */
using System;

namespace Bellero.Infrastructure.Events
{
    public class ScaleChangedEventArgs : EventArgs
    {
        public ScaleChangedEventArgs(double scaleValue)
        {
            ScaleValue = scaleValue;
        }

        public double ScaleValue { get; private set; }
    }
}
