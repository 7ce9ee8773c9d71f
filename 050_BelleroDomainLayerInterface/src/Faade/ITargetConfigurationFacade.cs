/*
 * Exposes two events with the same TargetConfigurationChangedEventArgs type, one for target
 * configuration changes and one for common configuration changes.
 */
using Bellero.DomainLayer.Interface.EventHandlers;
using System;

namespace Bellero.DomainLayer.Interface.Faade
{
    public interface ITargetConfigurationFacade
    {
        #region Event
        event EventHandler<TargetConfigurationChangedEventArgs> TargetConfigurationChangedEvent;
        event EventHandler<TargetConfigurationChangedEventArgs> TargetCommonConfigurationChangedEvent;

        #endregion
    }
}
