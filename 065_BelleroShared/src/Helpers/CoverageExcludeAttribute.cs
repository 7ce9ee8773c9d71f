using System;

namespace Bellero.Shared.Helpers
{
    /// <summary>
    /// Marks code that unit tests do not reach (start-up paths, code that needs a live view); the reason says why.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Event,
        Inherited = false, AllowMultiple = false)]
    public sealed class CoverageExcludeAttribute : Attribute
    {
        public CoverageExcludeAttribute()
        {
        }

        public CoverageExcludeAttribute(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; }
    }
}
