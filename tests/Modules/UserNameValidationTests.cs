namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Modules.UserManagement;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.UserManagement;
    using Xunit;

    /// <summary>
    /// A user's new name must follow the naming rules and must not be taken: a leading digit, a special character, a
    /// keyword or a data type's name is refused, and so is the name of another user.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class UserNameValidationTests
    {
        [Theory]
        [InlineData("Operator_2", true)]
        [InlineData("Ann", false)]
        [InlineData("2nd", false)]
        [InlineData("a.b", false)]
        [InlineData("int", false)]
        [InlineData("real", false)]
        [InlineData(" ", false)]
        public async Task ANewUserNameIsAcceptedOnlyWhenValidAndFree(string name, bool accepted)
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var store = provider.Resolve<IServiceClientFactory>().GetInstance<IUserManagementService>(DomainServicesTests.OpenProject(provider));
            await store.AddRangeAsync(new List<User> { new User { UniqueId = Guid.NewGuid(), Name = "Ann" } }, new AddOperationOptions());

            Assert.Equal(accepted, await ValidationHelper.ValidateAsync<User>(ObjectType.User, "Name", name, store));
        }
    }
}
