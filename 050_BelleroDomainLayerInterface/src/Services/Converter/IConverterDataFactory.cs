using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Converter;

namespace Bellero.DomainLayer.Interface.Services.Converter
{
    /// <summary>
    /// Creates, copies and fills converter models of expression, range, scale and unit kind.
    /// </summary>
    public interface IConverterDataFactory
    {
        /// <summary>
        /// Clones the converter.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>IConverterData.</returns>
        IConverterData CloneConverter(IConverterData target);

        /// <summary>
        /// Creates the converter model from data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="isNew">if set to <c>true</c> [is new].</param>
        /// <returns>IConverterData.</returns>
        IConverterData CreateConverterModelFromData(IDictionary<string, object> data, bool isNew = false);

        /// <summary>
        /// Creates the expression converter.
        /// </summary>
        /// <returns>IConverterData.</returns>
        IConverterData CreateExpressionConverter(int id, string type);

        /// <summary>
        /// Creates the range converter.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="type">The type.</param>
        /// <returns>IConverterData.</returns>
        IConverterData CreateRangeConverter(int id, string type);

        /// <summary>
        /// Creates the scale converter.
        /// </summary>
        /// <returns>IConverterData.</returns>
        IConverterData CreateScaleConverter(int id, string type);

        /// <summary>
        /// Creates the unit converter.
        /// </summary>
        /// <returns>IConverterData.</returns>
        IConverterData CreateUnitConverter(int id, string type);

        /// <summary>
        /// Sets the given converter as the one this factory works with.
        /// </summary>
        void SetConverter(IConverterData converter);

        /// <summary>
        /// Store Serialized properties to converter
        /// </summary>
        /// <param name="converter"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        IConverterData SetConverterProperties(IConverterData converter, IDictionary<string, object> data);
    }
}
