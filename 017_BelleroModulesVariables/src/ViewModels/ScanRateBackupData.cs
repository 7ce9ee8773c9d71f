/*
 * Holds a list of scan rate ids and later streams those scan rates from the scan rate service with
 * backup options. The ids sit on the base type and go to the service unchanged when the objects
 * are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Bellero.Core.CutCopyPaste;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    public class ScanRateBackupData : PropertyObjectBackupData
    {
        private readonly IScanRateService _service;

        public ScanRateBackupData(IScanRateService service, IList<Guid> ids = null)
        {
            _service = service;
            Ids = ids;
            ObjectType = ObjectType.ScanRate;
        }

        public sealed override ObjectType ObjectType { get; set; }

        public override Dictionary<string, string> Metadata { get; set; }

        public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
        {
            // Ids may be null when the constructor got no list, and it is passed to the service as
            // it is.
            return _service.GetByIdsAsync<ScanRate>(Ids, GetOptions.Backup(), cancellationToken);
        }
    }
}
