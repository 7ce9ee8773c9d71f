using System;

namespace Bellero.Modules.UserManagement.Models
{
    /// <summary>A user group as the user editors list it to choose a user's group: its name and id.</summary>
    public class UserGroupItem
    {
        public UserGroupItem(string name, Guid uniqueId)
        {
            Name = name;
            UniqueId = uniqueId;
        }

        public string Name { get; }

        public Guid UniqueId { get; }
    }
}
