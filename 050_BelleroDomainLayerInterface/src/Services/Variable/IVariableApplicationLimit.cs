using Bellero.DomainLayer.Interface.Models.Variable;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Variable
{
	#region IVariableApplicationLimit

	/// <summary>
	/// Contains the Max limit handling of Variable
	/// </summary>
	public interface IVariableApplicationLimit
	{
		/// <summary>
		/// Create Max limit information for VariableTool
		/// </summary>
		void CreateVariableMaxLimitInfo();

		/// <summary>
		/// Create Max limit information for Variable Folder in VariableTool
		/// </summary>
		void CreateVariableFolderMaxLimitInfo();

		/// <summary>
		/// Check if the diff number of variable can be added without exceeding the limit as per the Application
		/// </summary>
		/// <param name="diff">number to variable to be added</param>
		/// <returns>result to check if variable can be added without exceeding the limt</returns>
		bool CanAdd(int diff);
		
		/// <summary>
		/// Check if the count number of variable of type char can be added without exceeding the limit
		/// </summary>
		/// <param name="typeName">variable type name</param>
		/// <returns>result to check if variable can be added without exceeding the limt</returns>
		bool CanAdd(string typeName);

		/// <summary>
		/// Check if the diff number of variable can be added to the struct without exceeding the limit as per the Application
		/// </summary>
		/// <param name="name">variable name of type struct to which the diff number of items are to be added</param>
		/// <param name="diff">diff number of struct elements to add</param>
		/// <param name="count">total number of items finally added to the struct item after checking</param>
		/// <returns>result to check if item can be added without exceeding the limt</returns>
		bool CanAddStructElement(string name, int diff, ref int count);

		/// <summary>
		/// Check if the variable can be Updated for its diminsion value without exceeding the limit as per the Application
		/// </summary>
		/// <param name="name">variable name</param>
		/// <param name="oldValue">Old value of the diminsion</param>
		/// <param name="newValue">New value of the diminsion</param>
		/// <param name="count">total number of items finally need to be added to the variable after checking</param>
		/// <returns>result to check if variable can be Updated without exceeding the limt</returns>
		bool CanUpdateDimensions(string name, string oldValue, string newValue, ref int count);

		/// <summary>
		/// Check if the variable can be Updated for its diminsion value without exceeding the limit as per the Application
		/// </summary>
		/// <param name="name">variable name</param>
		/// <param name="oldValue">Old value of the diminsion</param>
		/// <param name="newValue">New value of the diminsion</param>
		/// <returns>result to check if variable can be Updated without exceeding the limt</returns>
		bool CanUpdateDimensions(string name, string oldValue, string newValue);

		/// <summary>
		/// Check if the variable can be Updated for its ELement Type Value value without exceeding the limit as per the Application
		/// </summary>
		/// <param name="name">variable name</param>
		/// <param name="oldElementTypeName">Old Element Type Name value</param>
		/// <param name="newElementTypeName">New Element Type Name value</param>
		/// <returns>result to check if variable can be Updated without exceeding the limt</returns>
		bool CanUpdateType(string name, string oldElementTypeName, string newElementTypeName);
		
		/// <summary>
		/// Check if an element of the given type can be added to the struct without exceeding the limit as per the Application
		/// </summary>
		/// <param name="name">variable name of type struct</param>
		/// <param name="typeName">Type name of the element to add</param>
		/// <returns>result to check if item can be added without exceeding the limt</returns>
		bool CanAddStructElement(string name, string typeName);

		/// <summary>
		/// Check if the variable can be Updated for its Data type Value value without exceeding the limit as per the Application
		/// </summary>
		/// <param name="typeName">Variable type name</param>
		/// <param name="newTypeName">New Variable type name</param>
		/// <returns>result to check if variable can be Updated without exceeding the limt</returns>
		bool CanChangeType(string typeName, string newTypeName);

		/// <summary>
		/// Check if the variable can be added with the given dimension without exceeding the limit as per the Application
		/// </summary>
		/// <param name="dimension">dimension value</param>
		/// <returns>result to check if variable can be added without exceeding the limt</returns>
		bool CanAddByDimension(string dimension);

		/// <summary>
		/// Check if the Folder can be added in the import file without exceeding the limit as per the Application
		/// </summary>
		/// <param name="importFolders">Import folder name list</param>
		/// <returns>result to check if folders can be added without exceeding the limt</returns>
		bool CanAddFolder(HashSet<string> importFolders);
		
		/// <summary>
		/// Create Max limit information for Import in VariableTool
		/// </summary>
		void CreateVariableImportMaxLimitInfo();

		/// <summary>
		/// Check if the count number of variable folder can be added without exceeding the limit as per the Application
		/// </summary>
		/// <param name="count">number to variable folder to be added</param>
		/// <returns>result to check if variable folder can be added without exceeding the limt</returns>
		bool CanAddFolder(int count);
	}
	#endregion
}
