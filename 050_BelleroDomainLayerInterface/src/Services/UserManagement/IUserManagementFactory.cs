using System;
using System.Collections.Generic;
using System.Data;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.UserManagement
{
	/// <summary>
	/// Factory interface for User management.
	/// </summary>
	public interface IUserManagementFactory
	{
		/// <summary>
		/// Creates a user object
		/// </summary>
		/// <param name="data">record to create the user</param>
		/// <returns>created object</returns>
		IUser CreateUser(IDataRecord data);

		/// <summary>
		/// Creates a user object
		/// </summary>
		/// <param name="groupId">group id of the user to be created</param>
		/// <param name="userName">user name of the user to be created</param>
		/// <param name="lastUpdate">date of creation </param>
		/// <returns>created object</returns>
		IUser CreateUser(int groupId, string userName, DateTime lastUpdate);

		/// <summary>
		/// Creates a user object
		/// </summary>
		/// <param name="groupId">group id of the user to be created</param>
		/// <param name="properties">properties of the user to be created</param>
		/// <returns>created object</returns>
		IUser CreateUser(int groupId, Dictionary<string, object> properties);

		/// <summary>
		/// Creates a user group object
		/// </summary>
		/// <param name="data">record to create the user group</param>
		/// <returns>created object</returns>
		IUserGroup CreateUserGroup(IDataRecord data);

		/// <summary>
		/// Creates a user group object
		/// </summary>
		/// <param name="name">name of the user group to be created</param>
		/// <returns>created object</returns>
		IUserGroup CreateUserGroup(string name);

		/// <summary>
		/// Creates a user group object
		/// </summary>
		/// <param name="name">name of the user group to be created</param>
		/// <param name="properties">properties of the user group to be created</param>
		/// <returns>created object</returns>
		IUserGroup CreateUserGroup(string name, Dictionary<string, object> properties);

		/// <summary>
		/// Creates a settings object
		/// </summary>
		/// <param name="service">User management service</param>
		/// <returns>created object</returns>
		ISettings CreateSettings(ITargetService service);
	}
}
