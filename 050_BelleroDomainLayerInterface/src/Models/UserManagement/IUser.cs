namespace Bellero.DomainLayer.Interface.Models.UserManagement
{
    using Bellero.SharedInterfaces.Interfaces;

    using System;
    using System.ComponentModel;

    /// <summary>Interface IUser</summary>
    public interface IUser : INotifyPropertyChanged, IPropertyObject, IDictionarySerializer, IDataModel
    {
        /// <summary>Gets or sets the description.</summary>
        /// <value>The description.</value>
        string Description { get; set; }

        /// <summary>Gets or sets the Group identifier.</summary>
        /// <value>The Group identifier.</value>
        int GroupId { get; set; }

        /// <summary>Gets or sets a value indicating whether this instance is hashed password.</summary>
        /// <value><c>true</c> if this instance is hashed password; otherwise, <c>false</c>.</value>
        bool IsHashedPassword { get; set; }

        /// <summary>Gets or sets the last update.</summary>
        /// <value>The last update.</value>
        DateTime LastUpdate { get; set; }

        /// <summary>Gets or sets the password.</summary>
        /// <value>The password.</value>
        string Password { get; set; }

        /// <summary>Gets or sets the user identifier.</summary>
        /// <value>The user identifier.</value>
        int UserId { get; set; }
    }
}
