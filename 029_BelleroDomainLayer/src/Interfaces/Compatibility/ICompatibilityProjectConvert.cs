#region Using Directives

using System;

#endregion

namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Interface of the compatibility project converter
    /// </summary>
    public interface ICompatibilityProjectConvert
    {
        /// <summary>
        /// Gets the compatibility version.
        /// </summary>
        /// <value>The compatibility version.</value>
        Version CompatibilityVersion { get; }

        /// <summary>
        /// Converts this instance.
        /// </summary>
        void Convert();

        /// <summary>
        /// Converts the after loading.
        /// </summary>
        /// <remarks>
        /// AfterLoad convert is necessary if the  object model must be changed (an object changed, added or removed) due to support of new features.
        /// </remarks>
        void ConvertAfterload();
    }
}
