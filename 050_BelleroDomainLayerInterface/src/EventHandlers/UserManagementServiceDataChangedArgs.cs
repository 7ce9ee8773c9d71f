/*
 * Declares a memberless message type whose type alone serves as the signal.
 */
using Bellero.DomainLayer.Interface.Models.UserManagement;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class UserManagementServiceDataChangedArgs : IEventSubscribeBase
    {

    }
}
