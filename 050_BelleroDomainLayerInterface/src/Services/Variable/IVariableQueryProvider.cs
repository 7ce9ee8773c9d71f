using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Variable;

namespace Bellero.DomainLayer.Interface.Services.Variable
{
	#region IVariableQueryProvider

	/// <summary>
	/// Interface contains all IVariable specific query like search,compare
	/// </summary>
	public interface IVariableQueryProvider : IQueryProvider
	{
		/// <summary>
		/// Returns an IVariable object by comparing with given id
		/// </summary>
		/// <param name="id">identity of the variable</param>
		/// <returns>IVariable object</returns>
		IVariable FindById(int id);

		/// <summary>
		/// Returns an IVariable object by comparing with given name
		/// </summary>
		/// <param name="name">text for search</param>
		/// <returns>IVariable object</returns>
		IVariable FindByName(string name);

		/// <summary>
		/// Returns True or False by comparing the existing IVariable object list.
		/// </summary>
		/// <param name="name">text for comparison</param>
		/// <returns>bool</returns>
		bool ContainsName(string name);

		/// <summary>
		/// Returns a base IVariable object within the array path.
		/// </summary>
		/// <param name="arrayPath">array path element</param>
		/// <returns>IVariable object which is base</returns>
		IVariable GetBaseVariableForArrayPath(string arrayPath, bool retainIndex = false);

		/// <summary>
		/// Gets the existing IVariableFolder comparing with the id
		/// </summary>
		/// <param name="folderId">Primary key of the variable folder</param>
		/// <param name="parentFolderId">Parent folder</param>
		/// <returns></returns>
		IVariableFolder FindFolderById(int folderId, int parentFolderId=0);

		/// <summary>
		/// Gets the existing IVariableFolder comparing with the name
		/// </summary>
		/// <param name="fullName">Full name of variable folder</param>
		/// <returns></returns>
		IVariableFolder FindFolderByName(string fullName);

		/// <summary>
		/// Gets the existing IVariableFolder comparing with the name
		/// </summary>
		/// <param name="name">Name of variable folder</param>
		/// <param name="parentFolderId">Parent folder</param>
		/// <returns></returns>
		IVariableFolder GetFolderByName(string name, int parentFolderId);

		/// <summary>
		/// Gets the existing IVariableFolder comparing with the name
		/// </summary>
		/// <param name="name">Name of variable folder</param>
		/// <returns></returns>
		IVariableFolder GetFolderByName(string name);

		/// <summary>
		/// Gets the default array path suffix comparing with existing IVariable in teh array path
		/// </summary>
		/// <param name="arrayPath">Full name of array path</param>
		/// <returns>default array path suffix</returns>
		string GetDefaultArrayPathWithProperIndex(string arrayPath, bool isSkipParentItem = false);

		/// <summary>
		/// Returns True if the variable is for Equipment of Simulation
		/// </summary>
		/// <param name="name">variable name to search</param>
		/// <returns>True or False</returns>
		bool IsEquipmentExists(string name);

		/// <summary>
		/// Gets all IVariableFolder full path names.
		/// </summary>
		/// <returns>collection of variable folder names</returns>
		IEnumerable<string> GetAllVariableFolderNames();

		/// <summary>
		/// Gets the number of items (variable+ folders) in the variable tool
		/// </summary>
		/// <returns></returns>
		int GetAllVariableItemsCount();
		/// <summary>
		/// Gets all IVariable names of Bool type.
		/// </summary>
		/// <returns>collection of bool variable names</returns>
		IEnumerable<string> GetBoolVariableNames();

		/// <summary>
		/// returns the status whether the variable name is unique or not under the givem folder
		/// </summary>
		/// <param name="name">variable name</param>
		/// <param name="folderId">identity of the variable folder</param>
		/// <returns> result whether the variable name is unique or not under the givem folder</returns>
		bool IsNameUniqueForVariableInFolder(string name, int folderId);

		/// <summary>
		/// returns the status whether the variable name is unique or not
		/// </summary>
		/// <param name="folderName">folder name</param>
		/// <returns> result whether the variable name is unique or not under the givem folder</returns>
		bool IsNameUniqueForFolder(string folderName);

		/// <summary>
		/// The variable which can be accessed by current user will be returned
		/// </summary>
		/// <param name="variable">Variable name that has to verified </param>
		/// <returns>true-if the user is having the access privilage</returns>
		bool CanShowVariable(IVariable variable);
	}
	#endregion
}
