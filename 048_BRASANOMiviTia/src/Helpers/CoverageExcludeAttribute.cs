using System;
using System.Diagnostics;

namespace BRASANO.MiviTia.Helpers
{
    /// <summary>
    /// Indicates that the marked method, property, or class should be excluded from 
    /// coverage analysis.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false)]
    [Conditional("CODE_ANALYSIS")]
    public class CoverageExcludeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CoverageExcludeAttribute"/> class.
        /// </summary>
        public CoverageExcludeAttribute()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CoverageExcludeAttribute"/> class.
        /// </summary>
        /// <param name="reason">The reason.</param>
        public CoverageExcludeAttribute(string reason)
        {
            // The parameterless constructor passes an empty string here, so Reason is empty rather
            // than null in that case.
            this.Reason = reason;
        }

        /// <summary>
        /// Gets the reason the code is being included in the code analysis exception list.
        /// </summary>
        /// <value>The reason.</value>
        public string Reason { get; private set; }
    }
}
