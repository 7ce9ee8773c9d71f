/*
 * Broadcasts string messages to every registered ILoggingMediatorComponent, so components
 * communicate without holding references to each other. The component list is one static list
 * shared by the whole process. Components must register before they can receive messages and must
 * unregister once, and only once.
 */
using System.Collections.Generic;
using Bellero.Modules.DataLogging.Interface;
using Bellero.Shared;

namespace Bellero.Modules.DataLogging.Helpers;

/// <summary>
/// Relays messages to all registered logging mediator components, keeping the components decoupled from each other.
/// </summary>

internal static class LoggingConcreteMediator
{
    /// <summary>
    /// Shared by all callers; holds each component at most once, kept in registration order.
    /// </summary>
    private static readonly List<ILoggingMediatorComponent> MediatorComponents = new ();
    /// <summary>
    /// Delivers the message to each component in registration order. A component must not register
    /// or unregister from inside MessageFromMediator, because changing a List while foreach runs
    /// over it throws.
    /// </summary>
    internal static void Send(string message)
    {
        foreach (ILoggingMediatorComponent component in MediatorComponents)
        {
            component.MessageFromMediator(message);
        }
    }

    /// <summary>
    /// A duplicate registration throws. A null component passes the Contains check and is then
    /// rejected by the null check inside Add.
    /// </summary>
    internal static void RegisterComponent(ILoggingMediatorComponent component)
    {
        if (MediatorComponents.Contains(component))
        {
            throw Exceptions.InvalidOperation("componentis registered already.");
        }

        MediatorComponents.Add(component ?? throw Exceptions.ArgumentNull(nameof(component)));
    }

    /// <summary>
    /// Removing a component that was never registered, or was already removed, throws instead of
    /// being ignored.
    /// </summary>
    internal static void UnRegisterComponent(ILoggingMediatorComponent component)
    {
        if (!MediatorComponents.Contains(component))
        {
            throw Exceptions.InvalidOperation("component is not found in  registered components.");
        }

        MediatorComponents.Remove(component);
    }
}
