/*
 * Wraps an IDriver for the canvas and copies the driver's Name into DisplayName while subscribed.
 * The constructor hooks the driver's PropertyChanged when the driver implements
 * INotifyPropertyChanged, and Dispose removes that handler. Until Dispose runs, the driver's event
 * keeps a reference to this model.
 */
using System;
using System.ComponentModel;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.Infrastructure.Defines;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.SystemArchitecture.SystemArchitectureTools
{
    public sealed class DriverModel : DeviceBase, IDisposable
    {
        #region Fields

        private int _connectionId;
        private string _driverInternalName;
        private string _driverName;
        private ConnectionPortType _portType;

        /// <summary>
        /// Public field holding the wrapped driver; Dispose does not clear it.
        /// </summary>
        public IDriver localDriverInstance;

        #endregion

        #region Constructors

        /// <summary>
        /// A null driver, or one without change notification, leaves the model unsubscribed, so
        /// DisplayName does not follow renames.
        /// </summary>
        public DriverModel(IDriver driver)
        {
            this.localDriverInstance = driver;
            var model = driver as INotifyPropertyChanged;

            if (model != null)
            {
                model.PropertyChanged += this.Driver_PropertyChanged;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set by PositionAndConnectionManager.CreateConnection to the id given to the driver's
        /// connection.
        /// </summary>
        public int ConnectionId
        {
            get { return _connectionId; }
            set { this.SetProperty(ref _connectionId, value); }
        }

        public string DriverInternalName
        {
            get { return this._driverInternalName; }
            set { this.SetProperty(ref this._driverInternalName, value); }
        }

        public string DriverName
        {
            get { return this._driverName; }
            set { this.SetProperty(ref this._driverName, value); }
        }

        /// <summary>
        /// Decides the driver's column, its row and the shape of its line in
        /// PositionAndConnectionManager.
        /// </summary>
        public ConnectionPortType PortType
        {
            get { return this._portType; }
            set { this.SetProperty(ref this._portType, value); }
        }

        #endregion

        #region IDisposable Functions

        public void Dispose()
        {
            if (this.localDriverInstance != null)
            {
                var model = this.localDriverInstance as INotifyPropertyChanged;

                if (model != null)
                {
                    model.PropertyChanged -= this.Driver_PropertyChanged;
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Matches the property name case-insensitively and ignores senders that are not an
        /// IDriver.
        /// </summary>
        private void Driver_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Name", StringComparison.OrdinalIgnoreCase))
            {
                var driver = sender as IDriver;
                if (driver != null) this.DisplayName = driver.Name;
            }
        }

        #endregion
    }
}
