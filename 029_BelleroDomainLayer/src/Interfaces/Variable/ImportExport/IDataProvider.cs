namespace Bellero.DomainLayer.Interfaces.Variable.ImportExport
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Services.Variable;

    /// <summary>
    /// This interface provides a way to construct rows from given source in .CSV, .Excel format.
    /// </summary>
    public interface IDataProvider
    {
        /// <summary>
        /// Maps each column name to its column index in the source rows.
        /// </summary>
        Dictionary<string, int> VariableMapping { get; set; }

        /// <summary>
        /// Returns rows built by an earlier read without parsing the source again.
        /// </summary>
        List<ImportRow> GetCacheRows();

        /// <summary>
        /// Builds each row from a given format.
        /// </summary>
        /// <returns>
        /// Ready collection of import rows.
        /// </returns>
        List<ImportRow> GetRows();

        /// <summary>
        /// Reads the content of a file and splits it into string rows on the UI thread.
        /// Note: It is IMPORTANT to add to UI thread because the IExcelDataReader
        /// uses System.Data.DataSetExtensions which  is not thread safe - because of DataTable use.
        /// The method is suitable for the .xlsx file format - the .xls Version 10.0.0 still uses the DataTable.
        /// </summary>
        /// <param name="fullFilePath">
        /// The path to the file.
        /// </param>
        /// <returns>
        /// Returns list of strings with the file rows.
        /// </returns>
        List<string> ReadFromFile(string fullFilePath);
    }
}
