using System;
using System.Collections.Generic;
using System.Threading;
using Domain.Core.Common;

namespace Bellero.Core.CutCopyPaste
{
    /// <summary>Copied or backed-up objects named by their ids.</summary>
    public class BackupDataWithIds : BackupData
    {
        public virtual ICollection<Guid> Ids { get; set; }
    }

    /// <summary>The backup of objects that are no property objects (the texts and languages of the language table): their ids and how to read them.</summary>
    public abstract class NonPropertyObjectBackupData : BackupDataWithIds
    {
        public abstract ObjectType ObjectType { get; set; }

        public abstract Dictionary<string, string> Metadata { get; set; }

        /// <summary>The objects with <see cref="BackupDataWithIds.Ids"/>, complete enough to be added again.</summary>
        public abstract IAsyncEnumerable<object> GetPropertyObjectsAsync(CancellationToken cancellationToken = default);
    }
}
