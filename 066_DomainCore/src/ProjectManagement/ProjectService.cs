using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.ProjectManagement
{
    /// <summary>The settings of the open project; a change of them is published as <see cref="ObjectModifiedEventArgs"/>.</summary>
    public class ProjectService : IProjectService
    {
        private readonly ProjectStore _store;
        private readonly IDomainServiceProvider _domainServiceProvider;

        public ProjectService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
        {
            _store = store;
            _domainServiceProvider = domainServiceProvider;
        }

        public ProjectSettings GetProjectSettings() => _store.Settings;

        public Task ApplyPatchToProjectSettingAsync(IPatch<ProjectSettings> patch, CancellationToken cancellationToken = default)
        {
            lock (_store.Settings)
            {
                patch.ApplyTo(_store.Settings);
            }

            var change = new ChangeInfo(ChangeType.AnyProperty, _store.Settings.Type, _store.Settings.UniqueId)
            {
                PropertyFullNames = patch.Replacements.Select(r => r.Key).ToList()
            };
            _domainServiceProvider?.GetService<IEventManager>()?.Publish(new ObjectModifiedEventArgs
            {
                ObjectTypes = { _store.Settings.Type },
                ChangeInfo = new ChangeInfoCollection(new[] { change }),
                StoreInfo = new StoreInfo { StoreId = _store.ProjectId, StoreType = StoreType.Project }
            });

            return Task.CompletedTask;
        }
    }
}
