namespace Bellero.DomainLayer.Interfaces.Variable.ImportExport
{
    using Bellero.DomainLayer.Services.Variable.ImportExport;

    /// <summary>
    /// Model builder interface. Provides rows from commonly used source - file, texts.
    /// </summary>
    public interface IVariableImportModelBuilder
    {
        /// <summary>
        /// Builds the model from the text rows.
        /// </summary>
        VariableImportResult GetImportDataRows();
    }
}
