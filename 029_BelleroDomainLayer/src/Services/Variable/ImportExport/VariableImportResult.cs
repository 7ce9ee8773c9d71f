using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    /// <summary>
    /// What an import reads from its rows: the variable types and the variables, each with its
    /// children (VariableImportModelBuilder builds it, AddToExisting adds it to the project).
    /// </summary>
    public sealed class VariableImportResult
    {
        public List<ImportExportVariableType> Types { get; set; }

        public List<ImportVariable> Variables { get; set; }
    }
}
