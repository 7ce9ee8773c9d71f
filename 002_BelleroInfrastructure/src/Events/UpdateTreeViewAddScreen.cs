/*
 * Prism pub-sub event whose payload pairs an int with a string.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class UpdateTreeViewAddScreen : PubSubEvent<Tuple<int, string>>
    {
        
    }
}
