/*
 * Prism pub-sub event that delivers a DataGridItemPropertyChangeEventArgs payload to its
 * subscribers.
 */
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Caliburn.Micro;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class UserPropertyChanged : PubSubEvent<DataGridItemPropertyChangeEventArgs> { }

}
