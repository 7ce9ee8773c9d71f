/*
 * An attribute carrying a reason text that only its constructors set; Reason cannot be changed
 * afterward.
 */
using System;

namespace Bellero.Utilities
{
    public class CoverageExcludeAttribute : Attribute
    {
        /// <summary>
        /// Chains to the other constructor, so Reason is set in one place.
        /// </summary>
        public CoverageExcludeAttribute()
            : this(String.Empty)
        { }

        public CoverageExcludeAttribute(string reason)
        {
            this.Reason = reason;
        }

        public string Reason { get; private set; }
    }
}
