/*
 * Implements a process-wide static mediator: components add themselves to one shared list, and
 * Send hands a message to every registered component except the sender. Registering twice or
 * unregistering an unknown component throws, so each component must register once and unregister
 * only after it has registered.
 */
#region Directives

using System.Collections.Generic;
using System.Linq;

using Bellero.Shared;

#endregion

namespace Bellero.Modules.RecipeManagement.Helpers
{
    internal static class RecipeConcreteMediator
    {
        internal static void Send(IRecipeMediatorComponent sender, object message)
        {
            // The filtered list is copied with ToList before delivery, so a handler that registers
            // or unregisters during delivery does not change the list being enumerated; the sender
            // is skipped through Equals.
            foreach (var component in MediatorComponents.Where(x => !x.Equals(sender)).ToList())
                component.RecipeMessageFromMediator(message);
        }

        internal static void RegisterAsMediatorComponent(IRecipeMediatorComponent component)
        {
            if (MediatorComponents.Contains(component))
                throw Exceptions.InvalidOperation("the component is already registered");

            MediatorComponents.Add(component);
        }

        internal static void UnRegisterAsMediatorComponent(IRecipeMediatorComponent component)
        {
            if (!MediatorComponents.Contains(component))
                throw Exceptions.InvalidOperation("the component is not found in  registered components");

            MediatorComponents.Remove(component);
        }

        #region Fields

        /// <summary>
        /// Shared by all callers; delivery follows registration order.
        /// </summary>
        private static readonly List<IRecipeMediatorComponent> MediatorComponents = [];

        #endregion
    }
}
