using Bellero.SharedInterfaces.Interfaces;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.DataLogging
{
    /// <summary>
    ///     Represents all data logging.
    /// </summary>
    public interface IAllDataLogging: IDataLocation, IDataModel, IPropertyObject, INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets the when exceed limit value.
        /// </summary>
        WhenExceedLimit WhenExceedLimit { get; }
    }
}
