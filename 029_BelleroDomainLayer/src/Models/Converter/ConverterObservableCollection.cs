using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Models.Converter
{
    /// <summary>
    /// Implements an observable collection for all converters collected
    /// </summary>
    /// <seealso cref="DataModelObservableCollection{IConverterData}" />
    internal class ConverterObservableCollection : DataModelObservableCollection<IConverterData>
    {
    }
}
