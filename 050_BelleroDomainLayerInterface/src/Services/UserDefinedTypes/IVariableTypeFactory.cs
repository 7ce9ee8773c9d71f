using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace Bellero.DomainLayer.Interface.Services.UserDefinedTypes
{
    /// <summary>
    /// Factory to manipulate Variable Types and folder types
    /// </summary>
    public interface IVariableTypeFactory
    {
        /// <summary>
        /// Clone the existing variable type
        /// </summary>
        /// <param name="variableType">variable type</param>
        /// <param name="typeValue">new variable type (system Type or Variable Type)</param>
        /// <returns>varible type model</returns>
        IVariableType CloneVariableType(IVariableType variableType, UdtTypes typeValue);

        /// <summary>
        /// Creates variable type
        /// </summary>
        /// <param name="name">name of variable type</param>
        /// <param name="type">type of variable type</param>
        /// <param name="record">datarecord</param>
        /// <param name="udtType">type of variable (system type or variable type)</param>
        /// <returns>instance of IVariable</returns>
        IVariableType CreateVariableType(string name, VariableTypes type, IDataRecord record, UdtTypes udtType);

        /// <summary>
        /// Creates variable type
        /// </summary>
        /// <param name="name">name of variable type</param>
        /// <param name="type">type of variable (system type or variable type)</param>
        /// <returns>instance of IVariable</returns>
        IVariableType CreateVariableType(string name, UdtTypes type);

        /// <summary>
        /// Creates a Variable Type Folder
        /// </summary>
        /// <param name="name">name of the var type folder</param>
        /// <param name="folderId">var type folder id</param>
        /// <returns>Instance of IVarTypeFolder</returns>
        IVarTypeFolder CreateVariableTypeFolder(string name, int folderId);

        /// <summary>
        /// Creates variable type from the data
        /// </summary>
        /// <param name="data">key value pair</param>
        /// <returns>variable type</returns>
        IVariableType CreateVariableTypeFromData(IDictionary<string, object> data);

        /// <summary>
        /// Gets the list of properties
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>list of properties</returns>
        IList<IProperty> GetPropertiesFromData(IDictionary<string, object> data);

        /// <summary>
        /// Refreshes the type names
        /// </summary>
        /// <param name="varType">variable type</param>
        /// <param name="typeNames">list of type names</param>
        void RefreshTypeNames(IVariableType varType, IList<string> typeNames);

        /// <summary>
        /// Sets the properties
        /// </summary>
        /// <param name="varType">variable type</param>
        /// <param name="record">data record</param>
        /// <param name="udtType">user defined type</param>
        void SetProperties(IVariableType varType, IDataRecord record, UdtTypes udtType);

        /// <summary>
        /// adds recursively built type table
        /// </summary>
        /// <param name="parent">parent type</param>
        /// <param name="child">child type</param>
        /// <param name="data">Key value pair of the data</param>
        void AddChildType(IVariableType parent, IVariableType child, IDictionary<string, object> data);
    }
}
