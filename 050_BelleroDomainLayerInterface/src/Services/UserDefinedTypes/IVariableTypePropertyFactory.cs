using System.Collections.Generic;
using System.Data;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.UserDefinedTypes
{
	#region IVariableTypePropertyFactory

	/// <summary>
	/// Interface for IVariable Property Factory and also common interface for sharing the VariablePropertyFactory.
	/// </summary>
	public interface IVariableTypePropertyFactory
	{
		/// <summary>
		/// Get Default Properties of Variable Type
		/// </summary>
		/// <param name="type">Inernal Type of Variable</param>
		/// <returns>Default property collection of variable</returns>
		IList<IProperty> GetDefaultProperties(UdtTypes type);

		/// <summary>
		/// Get Shared Property Collection
		/// </summary>
		/// <param name="type">Variable Type</param>
		/// <returns>Shared variable property collection</returns>
		IList<IProperty> SharedDefaults(UdtTypes type);

		/// <summary>
		/// Get Properties of Variable Type from a data record.
		/// </summary>
		/// <param name="record">Data row of database</param>
		/// <param name="type">Internal type of variable</param>
		/// <param name="varType">Variable type of which to create a property in case of array the element type should be supplied.</param>
		/// <returns>Property collection of variable type from database</returns>
		IPropertyCollection GetProperties(IDataRecord record, UdtTypes type, IVariableType varType=null);

		/// <summary>
		/// Gets property collection of Variable Type from another variable type object.
		/// </summary>
		/// <param name="target">object from which to create the property collection.</param>
		/// <param name="type">Internal type of variable</param>
		/// <returns>Property collection of variable based on variable type object</returns>
		IPropertyCollection GetProperties(IVariableType target, UdtTypes type);

		/// <summary>
		/// updates the ElementTypeName property values of a variable type
		/// </summary>
		/// <param name="varType"></param>
		/// <param name="typeNames"></param>
		void RefreshElementTypeNameProperty(IVariableType varType, IList<string> typeNames);
	}
  
	#endregion
}
