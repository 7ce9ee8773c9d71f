namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// What IImportResult.IsP3pImportable answers for a P3P file checked before an import.
    /// </summary>
    public class DataImportValidateResult
    {
    }
}
