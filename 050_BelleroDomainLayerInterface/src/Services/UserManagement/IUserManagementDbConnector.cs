using Bellero.DomainLayer.Interface.Models.UserManagement;

namespace Bellero.DomainLayer.Interface.Services.UserManagement
{
	#region IWriteRepository

	/// <summary>
	/// Repository interface for write operations which are not related to user or user groups
	/// </summary>
	/// <typeparam name="T">Any type.</typeparam>
	public interface IRepository<T>
	{
		/// <summary>
		/// Adds the argument data into the table
		/// </summary>
		/// <param name="row">Any type of row which will be inserted into table.</param>
		/// <returns>Returns the generated ID.</returns>
		int Add(T row);

		/// <summary>
		/// Creates the User and UserGroup table in the database.
		/// </summary>
		void Create();
		
		/// <summary>
		/// Fetches all rows in the table and returns enumerable of all rows
		/// </summary>
		/// <returns>Enumerable of type rows</returns>
		System.Collections.Generic.IEnumerable<T> GetAll();

		/// <summary>
		/// Deletes a table from database
		/// </summary>
		void DeleteTable();
	}

	#endregion

	#region IUserManagementDbConnector

	/// <summary>
	/// Repository interface for User Management database operations
	/// </summary>
	public interface IUserManagementDbConnector
	{
		#region Properties

		/// <summary>
		/// Name of the file
		/// </summary>
		string FileName { get; set; }

		/// <summary>
		/// User Group repository
		/// </summary>
		IRepository<IUserGroup> UserGroupRepository { get; }
		
		/// <summary>
		/// User repository
		/// </summary>
		IUserRepository UserRepository { get; }

		#endregion

		#region Methods

		/// <summary>
		/// Creates a user management database.
		/// </summary>
		/// <param name="path">Data source of the database to be created</param>
		void Create(string path);
		#endregion
	}

	#endregion
}
