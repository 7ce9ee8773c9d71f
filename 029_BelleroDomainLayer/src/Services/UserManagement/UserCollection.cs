using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Models;
using System;

namespace Bellero.DomainLayer.Services.UserManagement
{
    /// <summary>
    /// Represents a dynamic data collection contains IUser object that provides notifications when items get added, removed, or when the whole list is refreshed.
    /// </summary>
    [Serializable]
    internal class UserCollection : DataModelObservableCollection<IUser>
    {
    }
}
