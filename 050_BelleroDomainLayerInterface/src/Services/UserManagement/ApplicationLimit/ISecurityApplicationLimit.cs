using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.UserManagement;

namespace Bellero.DomainLayer.Interface.Services.UserManagement.ApplicationLimit
{
	/// <summary>
	/// Service for user management tool application limit related operations. (Shared interface for installed and Automation)	
	/// </summary>
	public interface ISecurityApplicationLimit
	{
		/// <summary>
		/// Create Max limit information for SecurityTool
		/// </summary>
		void CreateUserGroupMaxLimitInfo();

		/// <summary>
		/// Check if (the given count of).the user can be added without exceeding the limit as per the Application
		/// </summary>
		/// <param name="count"> number of user to be created</param>
		/// <returns>result to check if user can be added without exceeding the limt</returns>
		bool CanAddUserGroup(int count);

		/// <summary>
		/// Create User Limit Information for SecurityTool
		/// </summary>
		void CreateUserMaxLimitInfo();
		/// <summary>
		/// Check if (the given count of).the user can be added into the given user group without exceeding the limit as per the Application
		/// </summary>
		/// <param name="groupId">identity of the user group to which the user are to be added</param>
		/// <param name="count"> number of user to be created</param>
		/// <returns>result to check if user can be added without exceeding the limt</returns>
		bool CanAddUser(int groupId, int count);

		/// <summary>
		/// Check if the import group and user can be created without exceeding the limit as per the Application
		/// </summary>
		/// <param name="result">User group and user to be imported</param>
		/// <returns></returns>
		bool CanImport(Tuple<Dictionary<IUserGroup, List<IUser>>, bool, bool> result);

		/// <summary>
		/// Create Limit Information for Import, so that import can be validated for Max User limit
		/// </summary>
		void CreateImportLimitInfo();
	}	
}
