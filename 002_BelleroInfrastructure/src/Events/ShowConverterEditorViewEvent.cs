/*
 * Prism pub-sub event whose payload pairs a bool with a string.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System;

namespace Bellero.Infrastructure.Events
{
    public class ShowConverterEditorViewEvent : PubSubEvent<Tuple<bool, string>> { }
}
