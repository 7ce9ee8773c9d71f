/*
 * Describes a backup of variable types to be copied. It stores the ids, marks the object type as
 * VariableType, and records the UDT subtype in Metadata under "UdtSubTypes". The objects
 * themselves are fetched through the variable service with backup get options only when
 * GetPropertyObjectsAsync is called.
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
    public class VariableTypeBackupData : PropertyObjectBackupData
    {
        /// <summary>
        /// The service is kept so the objects can be loaded when the backup is read rather than
        /// when it is built.
        /// </summary>
        private readonly IVariableService _service;

        public VariableTypeBackupData(IVariableService service, IList<Guid> ids, string udtSubType)
        {
            _service = service;
            Ids = ids;
            ObjectType = ObjectType.VariableType;
            Metadata = new Dictionary<string, string>
            {
                {"UdtSubTypes", udtSubType}
            };
        }

        public sealed override ObjectType ObjectType { get; set; }

        public sealed override Dictionary<string, string> Metadata { get; set; }

        public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
        {
            // The query uses the Ids property, which initially holds the list given to the
            // constructor.
            return _service.GetByIdsAsync<VariableType>(Ids, GetOptions.Backup(), cancellationToken);
        }
    }
}
