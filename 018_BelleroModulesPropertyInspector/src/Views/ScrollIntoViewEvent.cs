/*
 * Declares a Prism pub-sub event type whose payload is any object.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.PropertyInspector.Views
{
    public class ScrollIntoViewEvent : PubSubEvent<object>
    {
    }
}
