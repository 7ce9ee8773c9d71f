/*
 * Builds a password editor for one user through the Editor helper, which gives each editor its own
 * list that records every committed value. It then checks what the editor shows for a hashed
 * password and for a plain one, and which value assignments reach the commit callback. The hashed
 * user's commit list is never read; only Bob's is asserted.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Bellero.Core.PropertyInspector;
    using Bellero.Modules.UserManagement;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.UserManagement;
    using Xunit;

    /// <summary>
    /// The password of a user in the property inspector: a password kept as a hash shows as "*", and entering the
    /// password the user already has commits nothing, while another one is committed.
    /// </summary>
    public class UserPasswordEditorTests
    {
        [Fact]
        public void AHashedPasswordShowsAsAStarAndOnlyAChangedPasswordIsCommitted()
        {
            // With HasHashedPassword set, the editor's Value is "*" and not the stored Password
            // string.
            var saved = new User { UniqueId = Guid.NewGuid(), Name = "Ann", Password = "5f4dcc3b", HasHashedPassword = true };
            var hashed = Editor(saved, new List<object>());
            Assert.Equal("*", hashed.Value);

            var commits = new List<object>();
            var bob = Editor(new User { UniqueId = Guid.NewGuid(), Name = "Bob", Password = "pw1" }, commits);
            Assert.Equal("pw1", bob.Value);
            // Assigning the password the user already has adds nothing to commits, so the final
            // list holds only "pw2".
            bob.Value = "pw1";
            bob.Value = "pw2";

            Assert.Equal(new object[] { "pw2" }, commits);
        }

        private static PasswordPropertyEditorItem Editor(User user, List<object> commits)
        {
            var objects = new List<PropertyObject> { user };
            var context = new PasswordPropertyEditorItemContext("Password", nameof(User.Password), "String", objects, new PropertyDefinition { PropertyName = "Password" })
            {
                // Records each committed value and returns a completed task, so the list can be
                // checked right after the setters run, with nothing awaited.
                CommitValueAsync = value =>
                {
                    commits.Add(value);
                    return Task.CompletedTask;
                }
            };
            context.CheckAndPrepareForObject(user, new PropertyEditorContext(objects), true);
            return new PasswordPropertyEditorItem(context);
        }
    }
}
