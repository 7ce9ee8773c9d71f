/*
 * Prism pub-sub event whose payload is a sequence of IUserGroup items.
 */
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Collections.Generic;

namespace Bellero.Infrastructure.Events
{
    public class UserSettingsSelectEvent : PubSubEvent<IEnumerable<IUserGroup>>
    {
    }
}
