namespace Bellero.Modules.Alarm.ViewModels
{
    using Microsoft.Practices.Prism.PubSubEvents;

    /// <summary>
    /// The alarm view activated.
    /// </summary>
    public sealed class AlarmViewActivated : PubSubEvent<object> { }
}
