/*
 * Prism pub-sub event that ConverterItemViewModel publishes with a changed grid item and property
 * name.
 */
using Bellero.Infrastructure.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.Converters.ViewModels
{
    public class ConverterItemPropertyChanged : PubSubEvent<DataGridItemPropertyChangeEventArgs>
    {
    }
}
