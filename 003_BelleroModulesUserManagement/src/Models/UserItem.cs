using Bellero.Core.TabManagement;
using Domain.Core.UserManagement;

namespace Bellero.Modules.UserManagement.Models
{
    /// <summary>A row of a user editor's grid: the user's name, password and group; the password shows in clear text only with <see cref="ShowPassword"/>.</summary>
    public class UserItem : GridViewItem<User>
    {
        public UserItem(User user, bool showPassword)
            : base(user)
        {
            ShowPassword = showPassword;
        }

        public bool ShowPassword { get; }

        public string Password
        {
            get => GetValueOrDefault<string>();
            set => SetValue(value);
        }

        public System.Guid GroupId
        {
            get => GetValueOrDefault<System.Guid>();
            set => SetValue(value);
        }
    }

    /// <summary>A row of the all-users editor, which also shows the user's group by name.</summary>
    public class AllUserItem : UserItem
    {
        public AllUserItem(User user, bool showPassword)
            : base(user, showPassword)
        {
        }

        public string GroupName => GetValueOrDefault<string>();

        protected override bool CanEditProperty(string propertyName) => propertyName != nameof(GroupName);
    }
}
