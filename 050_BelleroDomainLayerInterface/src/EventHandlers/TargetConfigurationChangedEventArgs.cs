using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    /// <summary>
    /// Arguments of ITargetConfigurationFacade's target-specific and common configuration changed events.
    /// </summary>
    public class TargetConfigurationChangedEventArgs : EventArgs
    {
    }
}
