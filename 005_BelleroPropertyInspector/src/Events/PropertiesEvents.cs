/*
 * Declares Prism pub/sub event types for the property inspector. Each class only fixes its payload
 * type, and publishers and subscribers find each other through the event aggregator by class.
 * Payloads include an int, nullable bool flags, a variable, property view model and property
 * collections, untyped objects, a bool and a string.
 */
using System.Collections.ObjectModel;

using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;

using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.PropertyInspector.Events
{
    public class UpdateChannelDataSourceEvent : PubSubEvent<int>
    {
    }

    public class UpdateVariableAddressEvent : PubSubEvent<bool?>
    {
    }

    public class UpdateVariableBaseAddressEvent : PubSubEvent<bool?>
    {
    }

    public class UpdateVariableDeviceAddressPropertiesEvent : PubSubEvent<IVariable>
    {
    }

    public class VariableAddressEvent : PubSubEvent<ObservableCollection<AbstractPropertyViewModel>>
    {
    }

    public class VariableBaseAddressEvent : PubSubEvent<IPropertyCollection>
    {
    }

    public class StorageEvent : PubSubEvent<object>
    {
    }

    public class StorageDecreaseEvent : PubSubEvent<object>
    {
    }

    public class VariableTypeShowErrorsEvent : PubSubEvent<bool>
    {
    }

    public class VariableDimensionChangeEvent : PubSubEvent<string>
    {
    }
}
