/*
 * Event whose EventArgs pairs an int with a string, plus a DriverType that defaults to
 * AddedDriverType.NewDriver when not given.
 */
using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class DriverAddedEvent : EventSubscriber<Tuple<int, string>>
    {
        public AddedDriverType DriverType { get; private set; }

        public DriverAddedEvent(Tuple<int, string> eventArgs, AddedDriverType addedDriverType = AddedDriverType.NewDriver) : base(eventArgs)
        {
            this.DriverType = addedDriverType;
        }
    }
}
