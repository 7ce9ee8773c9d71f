namespace Bellero.DomainLayer.Interface.Models.UserManagement
{
    using Bellero.SharedInterfaces.Interfaces;

    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;

    /// <summary>Interface IUserGroup</summary>
    public interface IUserGroup : INotifyPropertyChanged, IPropertyObject, IDictionarySerializer, IDataModel, INotifyCollectionChanged
    {
        /// <summary>Gets or sets the Group identifier.</summary>
        /// <value>The Group identifier.</value>
        int GroupId { get; set; }

        /// <summary>Gets or sets the security level.</summary>
        /// <value>The security level.</value>
        int SecurityLevel { get; set; }

        /// <summary>Gets the users.</summary>
        /// <value>The users.</value>
        IEnumerable<IUser> Users { get; }

        /// <summary>Adds the user.</summary>
        /// <param name="user">The user.</param>
        void AddUser(IUser user);

        /// <summary>Removes the user.</summary>
        /// <param name="user">The user.</param>
        void RemoveUser(IUser user);

        /// <summary>
        /// Check whether the user is present or not.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <returns>true, if user is present.</returns>
        bool ContainsUser(IUser user);
    }
}
