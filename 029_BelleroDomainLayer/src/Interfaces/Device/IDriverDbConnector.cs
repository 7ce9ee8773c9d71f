/*
 * Connects to a driver store by path, exposing its drivers as an observable collection to clear or
 * save.
 */
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Models;

namespace Bellero.DomainLayer.Interfaces.Device
{
    internal interface IDriverDbConnector
    {
        DataModelObservableCollection<IDriver> Drivers { get; }

        void Clear();
        void Connect(string path);
        void Save();
    }
}
