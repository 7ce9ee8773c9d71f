using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    /// <summary>
    /// Arguments of IImportResult.ImportValidationResultChangeEvent, which signals a validation result.
    /// </summary>
    public class ImportValidationEventArgs : EventArgs
    {
    }
}
