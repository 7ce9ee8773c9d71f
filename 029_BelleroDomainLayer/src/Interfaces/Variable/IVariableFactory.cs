/*
 * Public factory contract that builds variables from an id, a data record, a deserialized
 * dictionary or an existing variable. It also pulls child variables, properties and array variable
 * types out of dictionary data.
 */
namespace Bellero.DomainLayer.Interfaces.Variable
{
    using System.Collections.Generic;
    using System.Data;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.SharedInterfaces.Interfaces;

    public interface IVariableFactory
    {
        IVariable CloneVariable(IVariable target);

        IVariable CreateVariable(int id);

        /// <summary>
        /// Takes the record together with an explicit type and the owning folder id.
        /// </summary>
        IVariable CreateVariable(int id, VariableTypes type, IDataRecord record, int folderId);

        /// <summary>
        /// Takes both the old and the new name alongside the data; folderId defaults to 0 when
        /// omitted.
        /// </summary>
        IVariable CreateVariableFromData(IDictionary<string, object> deserializedVarList, int id, string oldName, string name, int folderId = 0);

        IVariable CreateVariableWithoutId();

        IReadOnlyCollection<IVariable> GetVariableChildFromDictionary(IDictionary<string, object> childrenDictionary);

        IVariable CreateVariableWithProperties(IDictionary<string, object> items, int id, int folderId = 0);

        IList<IProperty> GetPropertiesFromData(IDictionary<string, object> data);

        IVariableType CreateIsArrayVariableType(VariableTypes type, string dimension);
    }
}
