/*
 * Relays messages among up to three registered components held in static fields shared by the
 * whole process. Components register to take a slot and are then reached by Send from any other
 * component; a sender never receives its own message. Unregistering frees a slot so a later
 * registration can reuse it.
 */
using System.Collections.Generic;

namespace Bellero.Modules.SystemArchitecture.Helpers
{
    internal static class SystemArchitectureMediator
    {
        private static ISystemArchitectureMediatorComponent _component1;
        private static ISystemArchitectureMediatorComponent _component2;
        private static ISystemArchitectureMediatorComponent _component3;

        /// <summary>
        /// Senders are identified by reference: a sender in slot one reaches slots two and three,
        /// and one in slot two reaches one and three. Any other sender, including the slot-three
        /// component or one never registered, reaches slots one and two. Empty slots are skipped.
        /// </summary>
        internal static void Send(ISystemArchitectureMediatorComponent sender, object message, string driverInternalName, string equipmentInternalName, Dictionary<string, object> data, string displayName)
        {
            if (_component1 == sender)
            {
                _component2?.SystemArchitectureMessageFromMediator(message, driverInternalName, equipmentInternalName, data, displayName);
                _component3?.SystemArchitectureMessageFromMediator(message, driverInternalName, equipmentInternalName, data, displayName);
                return;
            }

            if (_component2 == sender)
            {
                _component1?.SystemArchitectureMessageFromMediator(message, driverInternalName, equipmentInternalName, data, displayName);
                _component3?.SystemArchitectureMessageFromMediator(message, driverInternalName, equipmentInternalName, data, displayName);
                return;
            }

            _component1?.SystemArchitectureMessageFromMediator(message, driverInternalName, equipmentInternalName, data, displayName);
            _component2?.SystemArchitectureMessageFromMediator(message, driverInternalName, equipmentInternalName, data, displayName);
        }

        /// <summary>Sends <paramref name="message"/> alone (a selected explorer item) to the other parts.</summary>
        internal static void Send(ISystemArchitectureMediatorComponent sender, object message) =>
            Send(sender, message, null, null, null, null);

        /// <summary>
        /// Fills the first empty slot; when all three are taken, the component replaces whatever is
        /// in slot three.
        /// </summary>
        internal static void RegisterAsMediatorComponent(ISystemArchitectureMediatorComponent component)
        {
            if (_component1 is null)
            {
                _component1 = component;
            }
            else if (_component2 is null)
            {
                _component2 = component;
            }
            else
            {
                _component3 = component;
            }
        }

        /// <summary>
        /// Clears only the first slot holding this component; an unknown component changes nothing.
        /// </summary>
        internal static void UnRegisterAsMediatorComponent(ISystemArchitectureMediatorComponent component)
        {
            if (_component1 == component)
            {
                _component1 = null;
            }
            else if (_component2 == component)
            {
                _component2 = null;
            }
            else if (_component3 == component)
            {
                _component3 = null;
            }
        }
    }
}
