/*
 * Backup description of language tables or language texts, identified by their Guid ids. The
 * ObjectType is LanguageTable by default and becomes LanguageText when TModel is LanguageText.
 * When the backup is taken, GetPropertyObjectsAsync loads the current objects for those ids with
 * backup get-options.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Bellero.Core.CutCopyPaste;
using Domain.Core.Common;

namespace Bellero.Modules.LanguageTable.UndoRedo
{
	
    public class LanguageTableBackupData<TModel> : NonPropertyObjectBackupData
        where TModel : class, IUniqueModel
    {

        private readonly IServiceBase _service;
        public sealed override ObjectType ObjectType { get; set; } = ObjectType.LanguageTable;
        

        public LanguageTableBackupData(IServiceBase service, ICollection<Guid> ids)
        {
            Ids = ids;
            _service = service;
            // This check runs after the property initializer, so it overrides the LanguageTable
            // default.
            if (typeof(TModel) == typeof(Domain.Core.LanguageManagement.LanguageText))
            {
                ObjectType = ObjectType.LanguageText;
            }
        }

        

        public override Dictionary<string, string> Metadata { get; set; }
        
        public sealed override ICollection<Guid> Ids { get; set; }
        /// <summary>
        /// The objects are loaded lazily from the service each time the sequence is enumerated,
        /// using the Ids as they are at that moment.
        /// </summary>
        public override IAsyncEnumerable<object> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
        {
            return _service.GetByIdsAsync<TModel>(Ids, GetOptions.Backup(),cancellationToken);
        }

        /// <summary>A backup of objects not added yet: the command that adds them sets <see cref="Ids"/>.</summary>
        public LanguageTableBackupData(IServiceBase service)
            : this(service, new List<Guid>())
        {
        }
    }
}
