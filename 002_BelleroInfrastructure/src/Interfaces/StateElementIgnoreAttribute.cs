using System;

namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// Marks a property that is not part of the state an object saves and restores: it is worked
    /// out at run time (versions, licence flags, the signed-in user) rather than stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class StateElementIgnoreAttribute : Attribute
    {
    }
}
