/*
 * Holds one connected device's details for display. Only ConnectionId raises change notification,
 * through the inherited SetProperty; the other values are plain auto-properties.
 */
using System;
namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    public class ConnectedDevicesModel : SavItem
    {
        private long _connectionId;
        public string TargetInterface
        {
            // Computed on every read from the inherited PortType's string form, so it has no
            // backing field or notification of its own.
            get { return PortType.ToString(); }
        }

        public long ConnectionId
        {
            get { return _connectionId; }
            set { SetProperty(ref _connectionId, value, "ConnectionId"); }
        }

        public Guid UniqueId
        {
            get;
            set;
        }

        public int NoOfEquipments
        {
            get;
            set;
        }

        public string Manufacturer
        {
            get;
            set;
        }

        public string ModuleName
        {
            get;
            set;
        }
    }
}
