using System.Collections.Generic;
using System.Data;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.UserManagement
{
	/// <summary>
	/// Factory for user management properties.
	/// </summary>
	public interface IUserManagementPropertyFactory
	{
		/// <summary>
		/// Gets Default User properties
		/// </summary>
		/// <returns>User properties</returns>
		IList<IProperty> GetUserProperties();

		/// <summary>
		/// Gets Default User Group properties
		/// </summary>
		/// <returns>User group properties</returns>
		IList<IProperty> GetDefaultUserGroupProperties();

		/// <summary>
		/// Gets shared default user properties
		/// </summary>
		/// <returns>shared user properties</returns>
		IList<IProperty> SharedUserDefaults();

		/// <summary>
		/// Gets shared default user group properties
		/// </summary>
		/// <returns>shared user group properties</returns>
		IList<IProperty> SharedUserGroupDefaults();

		/// <summary>
		/// Gets property collection of User Management Service
		/// </summary>
		/// <param name="service">User Management service object</param>
		/// <returns>Property collection of User management service</returns>
		IPropertyCollection GetSettingProperties(ITargetService service); 

		/// <summary>
		/// Gets property collection of User Group from database row
		/// </summary>
		/// <param name="record">Data row of database</param>
		/// <returns>Property collection of User Group based on data row.</returns>
		IPropertyCollection GetUserGroupProperties(IDataRecord record);

		/// <summary>
		/// Gets property collection of User from database row
		/// </summary>
		/// <param name="record">Data row of database</param>
		/// <returns>Property collection of User based on data row.</returns>
		IPropertyCollection GetUserProperties(IDataRecord record);

		/// <summary>
		/// Gets property collection from a dictionary
		/// </summary>
		/// <param name="data">Key-Value pair of User properities.
		/// Key and Value should be anyone of the user factory members.</param>
		/// <returns>Property collection of based on dictionary elements</returns>
		IPropertyCollection GetProperties(Dictionary<string, object> data);
	}
}
