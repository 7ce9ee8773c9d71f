namespace Bellero.Tests.UserManagement
{
    using Bellero.Infrastructure.Helpers;
    using Xunit;

    /// <summary>
    /// In the users module a password that breaks the users' rule is refused. The users' export (the user editor's
    /// export command) refuses to write the security file while a user's password breaks the rule of the project's
    /// complexity setting, and the password dialog it opens asks for one by the same setting: a simple password needs
    /// three characters, a complex one eight with a digit, a small and a capital letter and a special character.
    /// (The dialogs themselves are WPF, which does not load here.)
    /// </summary>
    public class UserPasswordRuleTests
    {
        [Fact]
        public void APasswordThatBreaksTheRuleIsRefused()
        {
            Assert.False(ValidationHelper.IsValidPassword("ab", false));
            Assert.False(ValidationHelper.IsValidPassword("secret12", true));
            Assert.True(ValidationHelper.IsValidPassword("Secret#2024", true));
        }
    }
}
