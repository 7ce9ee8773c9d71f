using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Converter
{
    /// <summary>
    /// Lookups over the converters of a target.
    /// </summary>
    public interface IConverterQueryProvider
    {
        /// <summary>
        /// Contains the object with given name.
        /// </summary>
        /// <param name="name">Object name</param>
        /// <returns>True if name already exist</returns>
        bool ContainsName(String name);

        /// <summary>
        /// Finds the converter by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        IConverterData FindById(int id);

        /// <summary>
        /// Finds the converter by name.
        /// </summary>
        /// <param name="name">The name.</param>
        IConverterData FindByName(string name);

        /// <summary>
        /// All converters of the target.
        /// </summary>
        IEnumerable<IConverterData> GetAllConverters();
        /// <summary>
        /// Gets the binding converter based on id.
        /// </summary>
        IDictionary<string, object> GetConverterBasedOnId(int converterId, IBinding binding);

        /// <summary>
        /// Gets the monitored Expression variables info.
        /// </summary>
        /// <param name="converterId"></param>
        /// <returns></returns>
        List<IDictionary<string, object>> GetExpressionVariablesInfo(int converterId);

        /// <summary>
        /// Gets the monitored Expression recipes info.
        /// </summary>
        /// <param name="converterId"></param>
        /// <returns></returns>
        List<IDictionary<string, object>> GetExpressionRecipesInfo(int converterId);

        /// <summary>
        /// Number of converters of the target.
        /// </summary>
        int GetConvertersCount();
    }
}
