/*
 * Prism event whose payload pairs an object key with a string value.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class LastEditedPropertyChangedEvent : PubSubEvent<KeyValuePair<object, string>>
    {
    }
}
