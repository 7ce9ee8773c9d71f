/*
 * Creates a project in a freshly started designer, then reads the tracker's changed flag for the
 * current project at three points: after creation, after a user group is added and after a save to
 * a temporary file. Each check uses the same IsProjectChanged query with ChangeTrackingType.All,
 * keyed by the app environment's CurrentProjectId.
 */
namespace Bellero.Tests.Project
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.ProjectManagement;
    using global::Domain.Core.UserManagement;
    using Xunit;

    /// <summary>
    /// 051's ProjectViewModel saves a project and asks before closing it only when the change tracker reports a change:
    /// an edit marks the open project changed, a save marks it unchanged again.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ProjectChangeTrackerTests
    {
        [Fact]
        public async Task AnEditMarksTheProjectChangedUntilItIsSaved()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var factory = provider.Resolve<IServiceClientFactory>();
            var appEnv = provider.Resolve<IAppEnvService>();
            var projectService = factory.GetInstance<IProjectService>();
            var tracker = factory.GetInstance<IDataChangeTracker>();
            // A unique name in the temp folder with the designer's own project extension, so one
            // run's save does not land on another's file.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + appEnv.ProjectFileExtension);
            // A project created with no template starts out unchanged.
            await projectService.CreateProjectAsync(null);
            Assert.False(tracker.IsProjectChanged(appEnv.CurrentProjectId.Value, ChangeTrackingType.All));

            var users = factory.GetInstance<IUserManagementService>(DomainServicesTests.OpenProject(provider));
            // Adding one user group through the project's user service is enough to flip the flag.
            await users.AddRangeAsync(new List<UserGroup> { new UserGroup { Name = "Operators" } }, new AddOperationOptions());
            Assert.True(tracker.IsProjectChanged(appEnv.CurrentProjectId.Value, ChangeTrackingType.All));

            await projectService.SaveProjectAsync(path, false);
            Assert.False(tracker.IsProjectChanged(appEnv.CurrentProjectId.Value, ChangeTrackingType.All));
            // The file is released through the project service before it is deleted.
            projectService.UnlockFile();
            File.Delete(path);
        }
    }
}
