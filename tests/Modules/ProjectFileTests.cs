/*
 * Each test starts its own designer through the shared helpers and takes the project service from
 * the client factory. It then works on a temporary file and deletes that file at the end. The
 * tests cover a save and reopen, a file that is no project, a password-protected project and a
 * project of a newer version. Each one checks what the open leaves behind: the status, the current
 * project's path and id in the app environment, and the stored data. UnlockFile is called before a
 * file the service has saved or opened is rewritten or deleted.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.PackageManagement;
    using global::Domain.Core.ProjectManagement;
    using global::Domain.Core.UserManagement;
    using Xunit;

    /// <summary>
    /// A project's file, through the calls 051's ProjectViewModel makes (the view model itself needs the WPF
    /// runtime: progress window, dialogs, the application's dispatcher): a new project is created, saved to the file the user names,
    /// closed and opened again; a file that is no project fails with the package error the view model tells apart.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ProjectFileTests
    {
        [Fact]
        public async Task AGroupOfASavedProjectIsThereWhenTheProjectIsOpenedAgain()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var factory = provider.Resolve<IServiceClientFactory>();
            var appEnv = provider.Resolve<IAppEnvService>();
            var projectService = factory.GetInstance<IProjectService>();
            // The name is a fresh Guid plus the extension the app environment reports, so repeated
            // runs do not collide.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + appEnv.ProjectFileExtension);

            await projectService.CreateProjectAsync(null);
            // The user service is taken for the project that OpenProject returns, so the group
            // goes into the new project before the save.
            var users = factory.GetInstance<IUserManagementService>(DomainServicesTests.OpenProject(provider));
            var group = new UserGroup { Name = "Operators", Users = { new User { Name = "Ann", Password = "pw" } } };
            await users.AddRangeAsync(new List<UserGroup> { group }, new AddOperationOptions());
            await projectService.SaveProjectAsync(path, false);
            // The id is kept before closing, because the reopened project is expected to get a new
            // id while the saved group keeps its own UniqueId.
            var savedId = appEnv.CurrentProjectId;
            await projectService.CloseProjectAsync();
            Assert.Null(appEnv.CurrentProjectId);
            // After the close, the same service instance reads no groups, so the data seen later
            // can only come from the file.
            Assert.Empty(await users.GetByFilterAsync<UserGroup>().ToListAsync());

            // No password callback is passed, as this project has no password.
            var result = await projectService.OpenProjectAsync(path, null, null, null, false);

            Assert.Equal(ProjectOpenState.Completed, result.Status);
            Assert.Equal(path, appEnv.CurrentProjectPath);
            Assert.NotEqual(savedId, appEnv.CurrentProjectId);
            // Read through a fresh service instance for the reopened project; the UniqueId, name
            // and user name must match what was saved.
            var opened = Assert.Single(await factory.GetInstance<IUserManagementService>(DomainServicesTests.OpenProject(provider)).GetByFilterAsync<UserGroup>().ToListAsync());
            Assert.Equal(new object[] { group.UniqueId, "Operators", "Ann" }, new object[] { opened.UniqueId, opened.Name, opened.Users.Single().Name });
            projectService.UnlockFile();
            File.Delete(path);
        }

        [Fact]
        public async Task AFileThatIsNoProjectFailsAsAPackageWithoutMetadata()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var projectService = provider.Resolve<IServiceClientFactory>().GetInstance<IProjectService>();
            // GetTempFileName creates the file, and plain text in it gives the open no metadata
            // entry to read.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "no project");

            var error = await Assert.ThrowsAsync<InvalidDataException>(() => projectService.OpenProjectAsync(path, null, null, null, false));

            Assert.Equal(PackageErrors.MetadataFileMissing, error.Message);
            // The failed open sets no current project path.
            Assert.Null(provider.Resolve<IAppEnvService>().CurrentProjectPath);
            File.Delete(path);
        }

        [Fact]
        public async Task AProtectedProjectOpensOnlyWithItsPassword()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var projectService = provider.Resolve<IServiceClientFactory>().GetInstance<IProjectService>();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".vxdz");
            await projectService.CreateProjectAsync(null);
            var settings = projectService.GetProjectSettings();
            // Password, flag and hint are set on the settings object the service returns, and the
            // save that follows writes them into the file.
            settings.EnablePassword = true;
            settings.Password = Secure("secret");
            settings.PasswordHint = "the usual";
            await projectService.SaveProjectAsync(path, false);
            await projectService.CloseProjectAsync();
            var hints = new List<string>();
            // Answer builds a PasswordRequestCallback that records the hint it is given, hands
            // back the chosen password as a SecureString and returns true.
            PasswordRequestCallback Answer(string password) => (out System.Security.SecureString given, ref string hint, string message) =>
            {
                hints.Add(hint);
                given = Secure(password);
                return true;
            };

            // A wrong password fails as an invalid signature or password and leaves no current
            // project.
            var error = await Assert.ThrowsAsync<InvalidDataException>(() => projectService.OpenProjectAsync(path, Answer("guess"), null, null, false));
            Assert.Equal(PackageErrors.InvalidSignatureOrPassword, error.Message);
            Assert.Null(provider.Resolve<IAppEnvService>().CurrentProjectId);
            var result = await projectService.OpenProjectAsync(path, Answer("secret"), null, null, false);

            Assert.Equal(ProjectOpenState.Completed, result.Status);
            // Both attempts were shown the stored hint, one entry per open.
            Assert.Equal(new[] { "the usual", "the usual" }, hints);
            Assert.True(projectService.GetProjectSettings().EnablePassword);
            // The stored password comes back six characters long, the length of "secret", while
            // the file's bytes contain no plain UTF-8 "secret".
            Assert.Equal(6, projectService.GetProjectSettings().Password.Length);
            Assert.DoesNotContain("secret", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(path)));
            projectService.UnlockFile();
            File.Delete(path);
        }

        [Fact]
        public async Task AProjectWrittenByANewerVersionIsRefusedAndTheOpenProjectStays()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var projectService = provider.Resolve<IServiceClientFactory>().GetInstance<IProjectService>();
            var appEnv = provider.Resolve<IAppEnvService>();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".vxdz");
            await projectService.SaveProjectAsync(path, false);
            projectService.UnlockFile();
            using (var archive = new System.IO.Compression.ZipArchive(File.Open(path, FileMode.Open), System.IO.Compression.ZipArchiveMode.Update))
            {
                // The Metadata entry is replaced by a binary XML DataContract copy of
                // ProjectPackageMetadata whose version the open then reports as TooNew.
                archive.GetEntry("Metadata").Delete();
                using (var writer = System.Xml.XmlDictionaryWriter.CreateBinaryWriter(archive.CreateEntry("Metadata").Open()))
                {
                    new System.Runtime.Serialization.DataContractSerializer(typeof(ProjectPackageMetadata)).WriteObject(writer, new ProjectPackageMetadata { Version = "999.0" });
                }
            }

            // A project is created and its id is kept, so the asserts can show that the refused
            // open leaves this project current.
            await projectService.CreateProjectAsync(null);
            var openId = appEnv.CurrentProjectId;
            // The third argument, a callback over two values, answers true, and the open still
            // reports TooNew.
            var result = await projectService.OpenProjectAsync(path, null, (from, to) => true, null, false);

            Assert.Equal(ProjectOpenState.TooNew, result.Status);
            Assert.Equal(openId, appEnv.CurrentProjectId);
            // The created project was not saved in this test, and it still has no path.
            Assert.Null(appEnv.CurrentProjectPath);
            File.Delete(path);
        }

        /// <summary>
        /// Builds a SecureString one character at a time, as SecureString has no constructor that
        /// takes a plain string.
        /// </summary>
        private static System.Security.SecureString Secure(string text)
        {
            var secure = new System.Security.SecureString();
            foreach (var c in text)
            {
                secure.AppendChar(c);
            }

            return secure;
        }
    }
}
