using System.Collections.Generic;
using System.Linq;
using Bellero.Modules.AlarmManagement.Interfaces;

namespace Bellero.Modules.AlarmManagement.Helpers
{
    /// <summary>
    /// Passes messages between the alarm views (explorer, toolbar, explorer items): a message sent by one registered
    /// component reaches every other registered component.
    /// </summary>
    internal static class AlarmViewMediator
    {
        private static readonly List<IAlarmViewMediatorComponent> Components = new List<IAlarmViewMediatorComponent>();

        /// <summary>Registers a component once; registering it again changes nothing.</summary>
        internal static void RegisterComponent(IAlarmViewMediatorComponent component)
        {
            if (component != null && !Components.Contains(component))
            {
                Components.Add(component);
            }
        }

        internal static void UnRegisterComponent(IAlarmViewMediatorComponent component) => Components.Remove(component);

        /// <summary>Hands the message to every registered component but the sender (a copy of the list, so a receiver may register or unregister).</summary>
        internal static void SendMessage(AlarmMediatorMessage message, IAlarmViewMediatorComponent sender)
        {
            foreach (var component in Components.Where(x => !ReferenceEquals(x, sender)).ToList())
            {
                component.MessageFromMediator(message);
            }
        }
    }
}
