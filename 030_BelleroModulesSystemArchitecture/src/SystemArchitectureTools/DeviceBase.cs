/*
 * Shared bindable state for every item drawn on the architecture canvas: names, item kind, id and
 * position. Each setter goes through Prism's SetProperty, which stores the value and raises
 * PropertyChanged only when the value differs.
 */
using System.ComponentModel;
using Bellero.Infrastructure.Defines;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.SystemArchitecture.SystemArchitectureTools
{
    public abstract class DeviceBase : BindableBase, IDrawObject
    {
        #region Fields

        private string _displayName;
        private string _internalName;
        private string _modelName;
        private DeviceType _deviceObjectType;
        private int _id;
        private double _xposition;
        private double _yposition;

        #endregion

        #region Properties

        public string DisplayName
        {
            get { return this._displayName; }
            set { this.SetProperty(ref this._displayName, value); }
        }

        public string InternalName
        {
            get { return this._internalName; }
            set { this.SetProperty(ref this._internalName, value); }
        }

        public string ModelName
        {
            get { return this._modelName; }
            set { this.SetProperty(ref this._modelName, value); }
        }

        public DeviceType DeviceObjectType
        {
            get { return this._deviceObjectType; }
            set { this.SetProperty(ref this._deviceObjectType, value); }
        }

        /// <summary>
        /// For connections, this is the per-port-type slot from PositionAndConnectionManager, from
        /// 1 to MaxDriverCount, or -2 for the OPC line.
        /// </summary>
        public int Id
        {
            get { return this._id; }
            set { this.SetProperty(ref this._id, value); }
        }

        /// <summary>
        /// Canvas coordinates of the item's top-left corner. Connection points are computed from
        /// them, which is why CreateConnection sets them first.
        /// </summary>
        public double Xposition
        {
            get { return this._xposition; }
            set { this.SetProperty(ref this._xposition, value); }
        }

        public double Yposition
        {
            get { return this._yposition; }
            set { this.SetProperty(ref this._yposition, value); }
        }

        #endregion
    }
}
