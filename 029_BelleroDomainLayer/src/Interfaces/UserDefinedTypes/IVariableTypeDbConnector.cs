/*
 * Data-service contract for variable types that also keeps an observable in-memory collection. It
 * creates a temporary table on a given database connection, hands out the next free id, and loads
 * variable, array and structure types from a path.
 */
namespace Bellero.DomainLayer.Interfaces.UserDefinedTypes
{
    using System.Collections.Generic;
    using System.Data;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interfaces.Variable;

    internal interface IVariableTypeDbConnector : IDataService<IVariableType>
    {
        IVariableTypeDataModelObservableCollection VariableTypeCollection { get; }

        void AddElement(IVariableType element);

        void CreateVariableTypeTableTemp(IDbConnection connection);

        /// <summary>
        /// Redeclared with new so that callers get IVariableType directly instead of the base
        /// service's signature.
        /// </summary>
        new IVariableType GetElementById(int id);

        IVariableType GetElementByName(string name);

        int GetNextAvailableId();

        IEnumerable<IVariableType> LoadArrayType(string path);

        IEnumerable<IVariableType> LoadStructureType(string path);

        IEnumerable<IVariableType> LoadVariableTypes(string path);

        void RemoveElement(IVariableType ay);
    }
}
