/*
 * One import step that reports whether it can run and, when run, returns an IgnoredVariableItem.
 */
namespace Bellero.DomainLayer.Interfaces.Variable.ImportExport
{
    using Bellero.DomainLayer.Services.Variable.ImportExport.Model;

    internal interface IImportType
    {
        IgnoredVariableItem TryImport();

        bool CanImport();
    }
}
