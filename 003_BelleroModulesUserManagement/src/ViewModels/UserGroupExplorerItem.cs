using System;
using Bellero.Core.ExplorerManagement;

namespace Bellero.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// The node of one user group under all user groups: its name with the count of its users.
    /// </summary>
    public class UserGroupExplorerItem : ExplorerItemBase
    {
        private int _userCount;

        public UserGroupExplorerItem(Guid uniqueId, string name, int level, ExplorerItemViewModelBase root, ExplorerNode parent, int order, int userCount)
            : base(root, parent)
        {
            UniqueId = uniqueId;
            Name = name;
            Level = level;
            Order = order;
            _userCount = userCount;
        }

        public Guid UniqueId { get; }

        public string Name { get; private set; }

        /// <summary>The security level of the group's users.</summary>
        public int Level { get; private set; }

        /// <summary>The place of the group among the groups.</summary>
        public int Order { get; }

        public override string DisplayName => $"{Name} ({_userCount})";

        public override string IconName => "UserGroup";

        internal void UpdateModel(string name, int level, int userCount)
        {
            Name = name;
            Level = level;
            UpdateCount(userCount);
        }

        internal void UpdateCount(int userCount)
        {
            _userCount = userCount;
            OnPropertyChanged(nameof(DisplayName));
        }
    }
}
