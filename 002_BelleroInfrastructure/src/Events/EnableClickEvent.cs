using Microsoft.Practices.Prism.PubSubEvents;
using System;
namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event raised when the Enable Designer Click Functionality and Disables designer mouse down event
    /// It handles scenarios of unposting the Designer Context Menu
    /// </summary>
    public class EnableClickEvent : PubSubEvent<EventArgs>
    {
    }
}
