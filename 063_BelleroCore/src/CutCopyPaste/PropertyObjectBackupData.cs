using System;
using System.Collections.Generic;
using System.Threading;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;

namespace Bellero.Core.CutCopyPaste
{
    /// <summary>Names the property objects a backup (copy, cut, delete) holds and reads them from their service.</summary>
    public abstract class PropertyObjectBackupData : BackupData
    {
        public IList<Guid> Ids { get; set; }

        public abstract ObjectType ObjectType { get; set; }

        /// <summary>Changes how properties of the objects are written to the backup (a password left out); null for none.</summary>
        public IPropertyValueTransformer PropertyTransformer { get; set; }

        public abstract Dictionary<string, string> Metadata { get; set; }

        /// <summary>The objects with <see cref="Ids"/>, complete enough to be added again.</summary>
        public abstract IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default);
    }
}
