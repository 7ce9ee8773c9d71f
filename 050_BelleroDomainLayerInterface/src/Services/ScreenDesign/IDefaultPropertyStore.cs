using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// Defines members related to default property store
    /// </summary>
    public interface IDefaultPropertyStore
    {
        /// <summary>
        /// Clears the default store.
        /// </summary>
        void ClearDefaultStore();

        /// <summary>
        /// Gets default properties for the given type
        /// </summary>
        /// <param name="type">object type</param>
        /// <returns>properties</returns>
        IEnumerable<IProperty> GetDefaultProperties(string type);

        /// <summary>
        /// Gets default properties
        /// </summary>
        /// <param name="propFactory">property factory</param>
        /// <param name="type">object type</param>
        /// <param name="script">script object</param>
        /// <returns>properties</returns>
        IEnumerable<IProperty> GetDefaults(IPropertyFactory propFactory, string type, object script);

        /// <summary>
        /// Gets global default properties for the given type
        /// </summary>
        /// <param name="type">object type</param>
        /// <returns>properties</returns>
        IEnumerable<IProperty> GetGlobalDefaultProperties(string type);

        /// <summary>
        /// Gets global default properties
        /// </summary>
        /// <param name="propFactory">property factory</param>
        /// <param name="type">object type</param>
        /// <returns>properties</returns>
        IEnumerable<IProperty> GetGlobalDefaults(IPropertyFactory propFactory, string type);

        /// <summary>
        /// Gets the non script related properties
        /// </summary>
        /// <param name="propFactory">property factory</param>
        /// <param name="type">object type</param>
        /// <param name="script">script object</param>
        /// <returns>properties</returns>
        IEnumerable<IProperty> GetPrivateProperties(IPropertyFactory propFactory, string type, object script);
    }
}
