/*
 * Starts the user management module from its shipped type register on an opened project. It then
 * exports a group with one user and the user's password to a security file, deletes both, and
 * imports the file twice. With a wrong password the import fails and adds nothing; with the export
 * password it succeeds and brings back the group, its level, the user and the password. The file
 * gets a fresh name under the temp directory and is deleted in a finally block whatever the
 * asserts do. A second test checks the password helper on a few examples.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.UserManagement;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.UserManagement;
    using Xunit;

    /// <summary>
    /// The user management module as the designer's start creates it, from the type register that ships with 058; the
    /// users of a group, with their passwords, go out to a security file and come back from it, and a file opened with
    /// another password is refused. (The user editors ask for the property object factory, which no part holds yet.)
    /// </summary>
    [Collection("UIServiceProvider")]
    public class UserManagementModuleTests
    {
        [Fact]
        public async Task AGroupWithAUserAndItsPasswordGoesToASecurityFileAndComesBack()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            var project = DomainServicesTests.OpenProject(provider);
            // The module reads its type register while it starts, so it has to be initialized
            // while the copy is the current directory.
            using (ShippedTypeRegister.InCurrentDirectory("UserManagement", "UserManagementTypeRegister.config"))
            {
                new UserManagementModule(provider).OnInitialized(null);
            }

            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IUserManagementService>(project);
            var group = new UserGroup { UniqueId = Guid.NewGuid(), Name = "Operators", Level = 3 };
            var bob = new User { UniqueId = Guid.NewGuid(), Name = "Bob", Password = "Bob-2024", GroupId = group.UniqueId };
            await service.AddRangeAsync(new List<UserGroup> { group }, new AddOperationOptions());
            await service.AddRangeAsync(new List<User> { bob }, new AddOperationOptions());
            // The fresh Guid keeps the file name unique, so two runs never share an export file.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "Security.db");
            try
            {
                // The export must report no error before anything is deleted, or the deletes below
                // would remove the only copy of the data.
                Assert.False((await service.ExportAsync(new UserExportParams(file) { Password = Secure("Export-1") }, null)).HasError);
                // Both the user and the group are deleted, so anything found after an import has
                // to have come from the file.
                await service.DeleteRangeAsync(new[] { bob.UniqueId, group.UniqueId });

                var refused = await service.ImportAsync(new UserImportParams(file, Secure("Other-1"), project, null));
                // Status is an int, hence the cast; the empty user list that follows shows that
                // the refused import added nothing at all.
                Assert.Equal((int)UserImportResultStatus.AuthenticationFailed, refused.Status);
                Assert.Empty(await service.GetByFilterAsync<User>().ToListAsync());

                var imported = await service.ImportAsync(new UserImportParams(file, Secure("Export-1"), project, null));
                Assert.Equal((int)UserImportResultStatus.Successful, imported.Status);
            }
            finally
            {
                File.Delete(file);
            }

            // After the successful import there is exactly one group and one user, and the user's
            // GroupId points at the imported group.
            var operators = Assert.Single(await service.GetByFilterAsync<UserGroup>().ToListAsync());
            var user = Assert.Single(await service.GetByFilterAsync<User>().ToListAsync());
            Assert.Equal(new object[] { "Operators", 3, "Bob", "Bob-2024", operators.UniqueId }, new object[] { operators.Name, operators.Level, user.Name, user.Password, user.GroupId });
            // The key is static on the controller, so it is read without any controller instance.
            Assert.Equal("UserEditorView", UserManagementScreenController.UserViewInViewCompositionKey.ViewKey);
        }

        /// <summary>The rule the user editors hold each password to before users leave the project (their export).</summary>
        [Fact]
        public void APasswordThatBreaksTheRuleOfTheProjectIsRefused()
        {
            // Without the strict flag, a two-letter password is refused and a three-letter one is
            // accepted; with the flag, lowercase letters plus a digit are refused, while a
            // capital, a digit and a symbol pass.
            Assert.False(Bellero.Infrastructure.Helpers.ValidationHelper.IsValidPassword("ab", false));
            Assert.True(Bellero.Infrastructure.Helpers.ValidationHelper.IsValidPassword("abc", false));
            Assert.False(Bellero.Infrastructure.Helpers.ValidationHelper.IsValidPassword("abcdefgh1", true));
            Assert.True(Bellero.Infrastructure.Helpers.ValidationHelper.IsValidPassword("Abcdefg1!", true));
        }

        /// <summary>
        /// Builds the SecureString one character at a time, since the export and import parameters
        /// take their passwords in that form.
        /// </summary>
        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            text.ToList().ForEach(secure.AppendChar);
            return secure;
        }
    }
}
