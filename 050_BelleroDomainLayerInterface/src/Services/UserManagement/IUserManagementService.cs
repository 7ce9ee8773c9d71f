using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services.UserManagement.ApplicationLimit;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.UserManagement
{
	/// <summary>
	/// Interface contract for User management service
	/// </summary>
	public interface IUserManagementService : IServiceBase, IEventHandler, IDisposable, ICodeGenerateService,
		INotifyCollectionChanged
	{
		#region Property

		/// <summary>
		/// Gets User Management Database Connector
		/// </summary>
		IUserManagementDbConnector Context { get; }

		/// <summary>
		/// Gets User management settings
		/// </summary>
		ISettings Settings { get; }

		/// <summary>
		/// Gets the  result to check if user can be created by checking maximum user count limit
		/// </summary>
		bool CanCreateUser { get; }

		/// <summary>
		/// Gets the  result to check if user Group can be created by checking maximum user group count limit.
		/// </summary>
		bool CanCreateUserGroup { get; }
		
		/// <summary>
		/// Gets the list of user group
		/// </summary>
		IEnumerable<IUserGroup> UserGroup { get; }

		#endregion
		
		#region Method

		/// <summary>
		/// Adds a user to the database
		/// </summary>
		/// <param name="user">object of type user</param>
		/// <param name="generateId">Indicates whether to generate new unique ID or not.</param>
		/// <returns>identity value of the record.</returns>
		int AddUser(IUser user, bool generateId = true);

		/// <summary>
		/// Removes the specified users from the data base
		/// </summary>
		/// <param name="users">Users to be removed</param>
		void RemoveUser(IEnumerable<IUser> users);

		/// <summary>
		/// Removes the specified user from the data base
		/// </summary>
		/// <param name="user">User to be removed</param>
		void RemoveUser(IUser user);

		/// <summary>
		/// Adds a user group to the database
		/// </summary>
		/// <param name="group">User group object</param>
		/// <param name="ignoreChangeEvent">flag whether to fire change events during the operation or not</param>
		void AddUserGroup(IUserGroup group, bool ignoreChangeEvent );
		
		/// <summary>
		/// Adds a user group to the database
		/// </summary>
		/// <param name="group">User group object</param>
		/// <returns>identity key of the created record</returns>
		int AddUserGroup(IUserGroup group);

		/// <summary>
		/// Removes the specified user groups from the data base
		/// </summary>
		/// <param name="groups">User groups to be removed</param>
		void RemoveUserGroup(List<IUserGroup> groups);

		/// <summary>
		/// Raises the user group added event for the given user group.
		/// </summary>
		/// <param name="group">User group which has been added</param>
		void UserGroupAddedEvent(IUserGroup group);

		/// <summary>
		/// Finds a user with a particular id
		/// </summary>
		/// <param name="userId">id of the user</param>
		/// <returns>The user with the given id</returns>
		IUser FindUserById(int userId);

		/// <summary>
		/// Finds a user group with a particular id
		/// </summary>
		/// <param name="groupId">id of the user group</param>
		/// <returns>The user group with the given id</returns>
		IUserGroup FindUserGroupById(int groupId);

		/// <summary>
		/// Finds a user group with a particular name
		/// </summary>
		/// <param name="name">name of the user group</param>
		/// <returns>The user group with the given name</returns>
		IUserGroup FindUserGroupByName(string name);

		/// <summary>
		/// Creates a settings object
		/// </summary>
		/// <param name="service">User management service</param>
		/// <returns>created object</returns>
		ISettings CreateSettings(ITargetService service);

		/// <summary>
		/// Creates a blank user instance for the given group id.
		/// </summary>
		/// <param name="groupId">group id for which the user has to be created.</param>
		/// <returns></returns>
		IUser CreateUser(int groupId);

		/// <summary>
		/// Gets the result to check if a user can be created in the given user group.
		/// </summary>
		/// <param name="groupId">identity of the user group</param>
		/// <returns>result whether a user can be created</returns>
		bool GetCanCreateUser(int groupId);

		/// <summary>
		/// Creates a user instance with user data filled.
		/// </summary>
		/// <param name="data">User data with key-value pair.</param>
		/// <returns>User instance which is created from data</returns>
		IUser CreateUserFromData(Dictionary<string, object> data);

		/// <summary>
		/// Creates a blank user group instance.
		/// </summary>
		/// <returns>User group instance which is blank.</returns>
		IUserGroup CreateUserGroup();

		/// <summary>
		/// Creates a user group instance with data filled.
		/// </summary>
		/// <param name="data">User group data with key-value pair.</param>
		/// <returns>User group instance which is created from data</returns>
		IUserGroup CreateUserGroupFromData(Dictionary<string, object> data);

		/// <summary>
		/// generate an encrypted export with the path and key provided!
		/// </summary>
		/// <param name="path"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		bool Export(string path, string key);

		/// <summary>
		/// Gets the maximum count of user which can be created in the tool.
		/// </summary>
		/// <returns></returns>
		int GetMaxUserCount();

		/// <summary>
		/// Gets the maximum count of user group which can be created.
		/// </summary>
		/// <returns></returns>
		int GetMaxUserGroupCount();
		
		/// <summary>
		/// Gets A collection of user group
		/// </summary>
		/// <param name="minLevel">Lower Extreme of the User Group</param>
		/// <returns>User group which has the download level greater than or equal to the given minronem limit</returns>
		IEnumerable<IUserGroup> GetUserGroup(int minLevel);

		/// <summary>
		/// read a runtime user source and store the imported users back to the database afterwards.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		Tuple<Dictionary<IUserGroup, List<IUser>>, bool, bool> Import(string path, string key);

		/// <summary>
		/// Gets the  result to check if the import file is valid or not
		/// </summary>
		/// <param name="file">file path</param>
		/// <param name="password">password of the file</param>
		/// <returns>result whether the file is valid or not</returns>
		EncryptionErrorType IsValid(string file, string password);

		/// <summary>
		/// move the user between two user groups
		/// </summary>
		/// <param name="user"></param>
		/// <param name="oldGroupId"></param>
		/// <param name="newGroupId"></param>
		void MoveUser(IUser user, int oldGroupId, int newGroupId);

		/// <summary>
		/// on user added event of user management service
		/// </summary>
		/// <param name="users"></param>
		void OnUserAdded(IEnumerable<IUser> users);

		/// <summary>
		/// on user removed event of user management service
		/// </summary>
		/// <param name="users"></param>
		void OnUserRemoved(IEnumerable<IUser> users);

		/// <summary>
		/// Pastes user group to the database 
		/// </summary>
		/// <param name="jsonData"> user group information which is to be pasted</param>
		/// <returns>
		/// List of user group 
		/// if user is not created because the max user group limit is reached then one blank user group is sent as list value
		/// </returns>
		IList<IUserGroup> PasteGroup(string jsonData);

		/// <summary>
		/// Pastes users to the database
		/// </summary>
		/// <param name="jsonData">user information which is to be pasted</param>
		/// <param name="groupID">user group of the user</param>
		/// <returns>
		/// List of users
		/// if user is not created because the max user limit is reached then one blank user is sent as list value
		/// </returns>
		IList<IUser> PasteUsers(string jsonData, int groupID);

		/// <summary>
		/// function used to enable or disable the limitation for Maximum allowed user count
		/// </summary>
		/// <param name="count">can enter value in the range between 20-500 or 0 (to disable the limitation)</param>
		void SetMaxUserCount(int count);

		/// <summary>
		/// function used to enable or disable the limitation for Maximum allowed user group count
		/// </summary>
		/// <param name="count">can enter value in the range between 4-20 or 0 (to disable the limitation)</param>
		void SetMaxUserGroupCount(int count);

		/// <summary>
		/// Gets the object of Security application limit service (this service will return different objects based on the tool in which it is installed)
		/// </summary>
		/// <returns>Object of Security application limit service</returns>
		ISecurityApplicationLimit SecurityApplicationLimit { get;}
		#endregion
	}
}
