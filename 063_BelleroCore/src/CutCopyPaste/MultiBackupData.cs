using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.CutCopyPaste
{
    /// <summary>Objects of one service that a step adds together with its own (the folders of pasted variables).</summary>
    public abstract class ServiceBackupData : PropertyObjectBackupData
    {
        /// <summary>Adds the objects: the given ones the first time, the backed-up ones after a delete; gives the changes.</summary>
        public abstract Task<ChangeInfoCollection> AddRangeAsync(CancellationToken cancellationToken = default);

        /// <summary>Backs the objects up, then deletes them; gives the changes.</summary>
        public abstract Task<ChangeInfoCollection> DeleteRangeAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>The objects of type <typeparamref name="T"/> that <typeparamref name="TService"/> holds.</summary>
    public class BaseBackupData<T, TService> : ServiceBackupData
        where T : PropertyObject
        where TService : IServiceBase
    {
        private readonly TService _service;
        private readonly BackupProvider _backupProvider;
        private IList<T> _models;

        public BaseBackupData(TService service, IList<T> models, ObjectType objectType)
        {
            _service = service;
            _models = models ?? throw new ArgumentNullException(nameof(models));
            Ids = models.Select(m => m.UniqueId).ToList();
            ObjectType = objectType;
            _backupProvider = new BackupProvider(this);
        }

        public override ObjectType ObjectType { get; set; }

        public override Dictionary<string, string> Metadata { get; set; }

        public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default) =>
            _service.GetByIdsAsync<T>(Ids, GetOptions.Backup(), cancellationToken);

        public override async Task<ChangeInfoCollection> AddRangeAsync(CancellationToken cancellationToken = default)
        {
            if (_models != null)
            {
                var changes = await _service.AddRangeAsync(_models, new AddOperationOptions(), cancellationToken).ConfigureAwait(true);
                var added = changes?.GetChanges(ChangeType.New)?.Where(c => c.ObjectType == ObjectType).Select(c => c.ObjectId).ToList();
                if (added != null && added.Count > 0)
                {
                    Ids = added;
                }

                _models = null;
                return changes;
            }

            var models = await _backupProvider.DeserializePropertyObjectsAsync<T>(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);
            return await _service.AddRangeAsync(models, new AddOperationOptions(AddOperationOption.BackupAndKeepIds) { IgnoreLimits = true }, cancellationToken).ConfigureAwait(true);
        }

        public override async Task<ChangeInfoCollection> DeleteRangeAsync(CancellationToken cancellationToken = default)
        {
            await _backupProvider.CreateBackup(cancellationToken).ConfigureAwait(true);
            return await _service.DeleteRangeAsync(Ids, cancellationToken).ConfigureAwait(true);
        }
    }

    /// <summary>The other objects a step adds and deletes with its own, in the order they were given (deleted in reverse).</summary>
    public class MultiBackupData
    {
        private readonly List<ServiceBackupData> _backups = new List<ServiceBackupData>();

        public void AddBackup(ServiceBackupData backup) => _backups.Add(backup ?? throw new ArgumentNullException(nameof(backup)));

        /// <summary>Adds the objects of each backup; gives the changes of each.</summary>
        public async Task<IDictionary<ServiceBackupData, ChangeInfoCollection>> AddRangeAsync(CancellationToken cancellationToken = default)
        {
            var changes = new Dictionary<ServiceBackupData, ChangeInfoCollection>();
            foreach (var backup in _backups)
            {
                changes[backup] = await backup.AddRangeAsync(cancellationToken).ConfigureAwait(true);
            }

            return changes;
        }

        /// <summary>Deletes the objects of each backup; gives the changes of each.</summary>
        public async Task<IDictionary<ServiceBackupData, ChangeInfoCollection>> DeleteRangeAsync(CancellationToken cancellationToken = default)
        {
            var changes = new Dictionary<ServiceBackupData, ChangeInfoCollection>();
            foreach (var backup in Enumerable.Reverse(_backups))
            {
                changes[backup] = await backup.DeleteRangeAsync(cancellationToken).ConfigureAwait(true);
            }

            return changes;
        }
    }
}
