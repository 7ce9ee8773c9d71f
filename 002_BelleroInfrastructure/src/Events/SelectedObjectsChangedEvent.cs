/*
 * Prism pub-sub event whose payload is an ObservableCollection of IPropertyObject items.
 */
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class SelectedObjectsChangedEvent : PubSubEvent<ObservableCollection<IPropertyObject>>
    {
    }
}
