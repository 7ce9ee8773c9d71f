/*
 * Backs up variable folders by id. It stores the folder ids and a variable service, and on request
 * streams those folders from the service using backup get-options.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Bellero.Core.CutCopyPaste;

    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.VariableManagement;

    public class VariableFolderBackupData : PropertyObjectBackupData
    {
        private readonly IVariableService _service;

        public VariableFolderBackupData(IVariableService service, IList<Guid> ids = null)
        {
            this._service = service;
            this.Ids = ids;
            // The type is fixed to Folder when the backup is created.
            this.ObjectType = ObjectType.Folder;
        }

        public sealed override ObjectType ObjectType { get; set; }

        public override Dictionary<string, string> Metadata { get; set; }

        public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
        {
            // The query uses whatever Ids holds at call time.
            return this._service.GetByIdsAsync<VariableFolder>(this.Ids, GetOptions.Backup(), cancellationToken);
        }
    }
}
