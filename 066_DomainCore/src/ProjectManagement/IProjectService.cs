using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.ProjectManagement
{
    /// <summary>The domain service of the open project: its settings.</summary>
    public interface IProjectService
    {
        /// <summary>The settings of the open project.</summary>
        ProjectSettings GetProjectSettings();

        /// <summary>Applies the replacements of <paramref name="patch"/> to the settings of the open project.</summary>
        Task ApplyPatchToProjectSettingAsync(IPatch<ProjectSettings> patch, CancellationToken cancellationToken = default);
    }
}
