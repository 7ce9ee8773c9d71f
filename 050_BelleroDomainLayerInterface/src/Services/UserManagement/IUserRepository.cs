using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.UserManagement;

namespace Bellero.DomainLayer.Interface.Services.UserManagement
{
	/// <summary>
	/// Repository interface for User Group and user related operations.
	/// </summary>
	public interface IUserRepository : IRepository<IUser>
	{   
		/// <summary>
		/// Running vacuum to reset to order of rows and update the statistics summary.
		/// </summary>
		void RunVacuum();
		
		/// <summary>
		/// Gets all users of the given user group.
		/// </summary>
		/// <param name="groupId">ID of user group.</param>
		/// <returns>Enumerble of all users of the given user group.</returns>
		IEnumerable<IUser> GetUsersByGroupId(int groupId);
		
		/// <summary>
		/// Creates Simulation user database.
		/// </summary>
		/// <param name="simulationDbPath">Folder in which the SimulationUser.dat file is created.</param>
		void Generate(string simulationDbPath);

		/// <summary>
		/// Creates UserManagementInfo db table.
		/// </summary>
		void CreateDbInformation();
		
	}
}
