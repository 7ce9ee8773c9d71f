namespace Bellero.DomainLayer.Interfaces.Variable.ImportExport
{
    using System.Collections.Generic;

    /// <summary>
    /// This interface provides a way to import variables.
    /// </summary>
    public interface IVariableImport
    {
        /// <summary>
        /// Imports the given rows into the application.
        /// </summary>
        /// <param name="importRows">
        /// Contains the content for the import.
        /// </param>
        /// <param name="separator">
        /// The symbol which splits the rows in the import.
        /// </param>
        /// <param name="isReplace">
        /// True if variables will be override by import.
        /// </param>
        /// <returns>
        /// True if the import completed successfully, False otherwise.
        /// </returns>
        bool Import(IList<string> importRows, string separator, bool isReplace);

        /// <summary>
        /// Reads the content of a file and imports it into the application.
        /// </summary>
        /// <param name="path">
        /// The file path.
        /// </param>
        /// <param name="separator">
        /// The symbol which splits the rows in the import.
        /// </param>
        /// <param name="isReplace">
        /// True if the variable should be replaced, False otherwise.
        /// </param>
        /// <returns>
        /// True if the import completed successfully, False otherwise.
        /// </returns>
        bool Import(string path, string separator, bool isReplace);
    }
}
