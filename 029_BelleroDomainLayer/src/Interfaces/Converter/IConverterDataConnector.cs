using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Models.Converter;

namespace Bellero.DomainLayer.Interfaces.Converter
{
    /// <summary>
    /// Data adapter for SimpleConverterDataModel.
    /// Allows to handle ConverterData as a database for given converter Id.
    /// Main functionality is to provide converters list.
    /// Allows to add/remove simple converter. 
    /// </summary>
    internal interface IConverterDataConnector : IDataService<IConverterData>
    {
        /// <summary>
        /// List of converters held by the connector; it has a setter, so callers can swap the whole
        /// collection.
        /// </summary>
        ConverterObservableCollection Converters { get; set; }
        void AddConverter(IConverterData converter);
        /// <summary>
        /// Looks up a converter by its id; FindByName looks it up by its name instead.
        /// </summary>
        IConverterData FindById(int id);
        IConverterData FindByName(string name);
        /// <summary>
        /// Returns whether the converter was removed.
        /// </summary>
        bool RemoveConverter(IConverterData converter);
    }
}
