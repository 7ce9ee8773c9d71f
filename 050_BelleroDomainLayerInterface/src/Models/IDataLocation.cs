/*
 * Data model that also carries a storage location and an encryption flag, with a string indexer
 * for reading and writing values by key.
 */
using Bellero.SharedInterfaces.Interfaces;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models
{
    public interface IDataLocation : INotifyPropertyChanged, IDataModel, IPropertyObject, IDictionarySerializer
    {
        # region Public Function
        object this[string key] { get; set; }
        #endregion

        #region Public Property

        DataLocation DataLocation { get; }
        bool Encryption { get; }
        #endregion
    }
}
