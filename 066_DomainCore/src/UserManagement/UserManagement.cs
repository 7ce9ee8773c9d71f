using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.UserManagement
{
    /// <summary>A user of the panel runtime, member of one user group.</summary>
    public class User : PropertyObject
    {
        public User()
        {
            Type = ObjectType.User;
        }

        public string Password { get; set; }

        public Guid GroupId { get; set; }

        /// <summary>The place of the user in its group's list.</summary>
        public int Order { get; set; }

        public DateTime LastUpdate { get; set; }

        /// <summary>Whether <see cref="Password"/> holds the hash of the password (a user read from a saved project) rather than the password.</summary>
        public bool HasHashedPassword { get; set; }

        /// <summary>The name of the group <see cref="GroupId"/> names, as the service reads it.</summary>
        public string GroupName { get; set; }
    }

    /// <summary>A group of users that shares their access rights.</summary>
    public class UserGroup : PropertyObject
    {
        public UserGroup()
        {
            Type = ObjectType.UserGroup;
        }

        public IList<User> Users { get; set; } = new List<User>();

        /// <summary>The access level of the group's users.</summary>
        public int Level { get; set; }

        /// <summary>The place of the group among the groups.</summary>
        public int Order { get; set; }
    }

    /// <summary>The user settings of the project (password rules, automatic logout).</summary>
    public class UserSettings : PropertyObject
    {
        public UserSettings()
        {
            Type = ObjectType.UserSettings;
        }

        /// <summary>1 when a password must be complex (<c>PasswordComplexity.Complex</c>), 0 when any password will do.</summary>
        public int PasswordComplexity { get; set; }

        public bool EnableAutoLogout { get; set; }
    }

    /// <summary>The domain service of the users, user groups and user settings of a store.</summary>
    public interface IUserManagementService : IServiceBase
    {
        /// <summary>The user settings of the store.</summary>
        Task<UserSettings> GetUserSettingAsync(CancellationToken cancellationToken = default);

        /// <summary>Adds the user groups and users of a security file that the password opens.</summary>
        Task<UserImportResult> ImportAsync(UserImportParams importParams, CancellationToken cancellationToken = default);

        /// <summary>Writes the user groups and users to a security file that the password locks.</summary>
        Task<UserExportResult> ExportAsync(UserExportParams exportParams, ProgressReporter progressReporter);
    }
}
