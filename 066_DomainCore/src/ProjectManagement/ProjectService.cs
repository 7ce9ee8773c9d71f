using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.ProjectManagement
{
    /// <summary>The settings of the open project.</summary>
    public class ProjectService : IProjectService
    {
        private readonly ProjectStore _store;

        public ProjectService(ProjectStore store)
        {
            _store = store;
        }

        public ProjectSettings GetProjectSettings() => _store.Settings;

        public Task ApplyPatchToProjectSettingAsync(IPatch<ProjectSettings> patch, CancellationToken cancellationToken = default)
        {
            lock (_store.Settings)
            {
                patch.ApplyTo(_store.Settings);
            }

            return Task.CompletedTask;
        }
    }
}
