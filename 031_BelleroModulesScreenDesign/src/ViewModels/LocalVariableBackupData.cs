/*
 * Supplies local variables as backup property objects. The constructor stores the variable service
 * and the id list, and GetPropertyObjectsAsync later asks that service to stream the LocalVariable
 * objects for those ids, using backup get options.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class LocalVariableBackupData : PropertyObjectBackupData
    {
        private readonly ILocalVariableService _service;

        public LocalVariableBackupData(ILocalVariableService service, IList<Guid> ids = null)
        {
            _service = service;
            Ids = ids;
            // The object type is always Variable here, and the sealed override stops subclasses
            // from changing how it is stored.
            ObjectType = ObjectType.Variable;
        }

        public override sealed ObjectType ObjectType { get; set; }

        public override Dictionary<string, string> Metadata { get; set; }

        public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
        {
            return _service.GetByIdsAsync<LocalVariable>(Ids, GetOptions.Backup(), cancellationToken);
        }
    }
}
