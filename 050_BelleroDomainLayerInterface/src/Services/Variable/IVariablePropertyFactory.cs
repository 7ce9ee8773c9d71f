using System.Collections.Generic;
using System.Data;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.Variable
{
	#region IVariablePropertyFactory

	/// <summary>
	/// Interface for IVariable Property Factory and also common interface for sharing the VariablePropertyFactory.
	/// </summary>
	public interface IVariablePropertyFactory
	{
		/// <summary>
		/// Get default property collection of IVariable
		/// </summary>
		/// <returns>default property collection of IVariable</returns>
		IList<IProperty> GetDefaultProperties();

		/// <summary>
		/// Get Shared Property Collection of Variable
		/// </summary>
		/// <returns>shared default property collection</returns>
		IList<IProperty> SharedDefaults();

		/// <summary>
		/// Gets Property collection of variable from database record data
		/// </summary>
		/// <param name="record">data row of variable</param>
		/// <returns>Property collection of variable based on data row</returns>
		IPropertyCollection GetProperties(IDataRecord record);

		/// <summary>
		/// Gets property collection of variable from another variable object.
		/// </summary>
		/// <param name="target">object of which to create the property collection.</param>
		/// <returns>Property collection of variable based on variable object</returns>
		IPropertyCollection GetProperties(IVariable target);

		/// <summary>
		/// Return True if the variable has to be shared else False
		/// </summary>
		/// <param name="value"> check to be share the variable</param>
		/// <returns>IProperty</returns>
		IProperty GetDataSharingProperty(object value);

		/// <summary>
		/// Retrun True if to encode the string variable else False
		/// </summary>
		/// <param name="value">check to be stirng encoded variable</param>
		/// <returns>IProperty</returns>
		IProperty GetStringEncodeProperty(object value);

		/// <summary>
		/// Returns the IProperty for DataType property of a variable.
		/// </summary>
		/// <param name="value">consists of the Data type</param>
		/// <returns>IProperty</returns>
		IProperty GetDataTypeProperty(object value);
	}
	#endregion
}
