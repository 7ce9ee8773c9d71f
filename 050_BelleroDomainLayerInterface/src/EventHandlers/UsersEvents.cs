/*
 * The added and removed user messages share one payload shape: a tuple of the user sequence and a
 * bool, read by subscribers as Item1 and Item2.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.UserManagement;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class UsersAddedEvent : EventSubscriber<Tuple<IEnumerable<IUser>, bool>>
    {
        public UsersAddedEvent(Tuple<IEnumerable<IUser>, bool> eventArgs) : base(eventArgs)
        {
        }
    }

    public class UsersRemovedEvent : EventSubscriber<Tuple<IEnumerable<IUser>, bool>>
    {
        public UsersRemovedEvent(Tuple<IEnumerable<IUser>, bool> eventArgs) : base(eventArgs)
        { }
    }
}
