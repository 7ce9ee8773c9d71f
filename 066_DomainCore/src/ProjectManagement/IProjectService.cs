using System;
using System.Collections.Generic;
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
   
        /// <summary>Opens a new project, with the settings and objects of <paramref name="projectTemplate"/> when it names a file.</summary>
        Task CreateProjectAsync(ProjectTemplateInfo projectTemplate);

        /// <summary>Opens the project saved in <paramref name="filePath"/> (a protected one with the password <paramref name="passwordRequestCallback"/> gives); a file that is no project package, or a wrong password, fails with a <see cref="PackageManagement.PackageErrors"/> message.</summary>
        Task<OpenProjectResult> OpenProjectAsync(string filePath, PasswordRequestCallback passwordRequestCallback, MigrationRequestCallback migrationRequestCallback, IProgress<ProgressEventArgs> progress, bool isSystemProject);

        /// <summary>Writes the open project to <paramref name="filePath"/>, which becomes its file.</summary>
        Task SaveProjectAsync(string filePath, bool isSystemProject);

        Task CloseProjectAsync();

        /// <summary>Lets others write the file of the open project.</summary>
        void UnlockFile();

        /// <summary>The project templates a new project can start from, in the language <paramref name="language"/>.</summary>
        IEnumerable<ProjectTemplateInfo> GetProjectTemplates(string language);
    }
}
