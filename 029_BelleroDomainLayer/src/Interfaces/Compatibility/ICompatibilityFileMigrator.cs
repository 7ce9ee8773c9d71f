#region Using Directives

using System.Collections.Generic;

#endregion

namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Represents the Interface of the CompatibilityFileMigrator
    /// </summary>
    public interface ICompatibilityFileMigrator
    {
        #region Methods

        /// <summary>
        /// Gets the Read
        /// </summary>
        /// <param name="relativePath">Specifies the relative path.</param>
        /// <returns>The content of the specified file.</returns>
        IDictionary<string, object> Read(string relativePath);

        /// <summary>
        /// Gets the ReadList
        /// </summary>
        /// <param name="relativePath">Specifies the relative path.</param>
        /// <returns>The folders on the specified path.</returns>
        IList<object> ReadList(string relativePath);

        /// <summary>
        /// Gets the Write
        /// </summary>
        /// <param name="relativePath">Specifies the relative path.</param>
        /// <param name="fileContent">Specifies the file content.</param>
        /// <returns>True if succeeded; otherwise false.</returns>
        bool Write(string relativePath, object fileContent);

        #endregion Methods
    }
}
