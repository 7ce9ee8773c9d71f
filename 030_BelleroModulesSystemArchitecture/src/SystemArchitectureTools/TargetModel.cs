/*
 * Wraps an ITarget for the canvas and refreshes DisplayName when the target's TargetDeviceInfo
 * changes. The constructor subscribes to the target's PropertyChanged and stores the target only
 * when it is not null. Dispose unsubscribes and clears the reference, so calling Dispose a second
 * time does nothing.
 */
using System;
using System.ComponentModel;
using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.Modules.SystemArchitecture.SystemArchitectureTools
{
    public sealed class TargetModel : DeviceBase, IDisposable
    {
        #region Members.

        private string _seriesCode;
        private ITarget _targetInfo;
        private string _seriesName;
        private string _targetType;

        #endregion

        #region Constructors
        public TargetModel(ITarget targetInfo)
        {
            // ITarget converts to INotifyPropertyChanged without a cast, so the null check is the
            // only guard before subscribing.
            INotifyPropertyChanged model = targetInfo;

            if (model != null)
            {
                this._targetInfo = targetInfo;
                model.PropertyChanged += this.Target_PropertyChanged;
            }
        }

        #endregion

        #region Properties
        public string SeriesCode
        {
            get { return this._seriesCode; }
            set { this.SetProperty(ref this._seriesCode, value); }
        }

        public string SeriesName
        {
            get { return this._seriesName; }
            set { this.SetProperty(ref this._seriesName, value); }
        }

        public string TargetType
        {
            get { return this._targetType; }
            set { this.SetProperty(ref this._targetType, value); }
        }

        #endregion

        #region IDisposable Functions
        public void Dispose()
        {
            if (this._targetInfo != null)
            {
                this._targetInfo.PropertyChanged -= this.Target_PropertyChanged;
                this._targetInfo = null;
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Prefers ModelDisplayName and falls back to SeriesName when ModelDisplayName is null or
        /// empty; a null info gives null.
        /// </summary>
        private string GetTargetInfoModelDisplayName(ITargetDeviceInfo targetInfo)
        {
            return string.IsNullOrEmpty(targetInfo?.ModelDisplayName) ? targetInfo?.SeriesName : targetInfo?.ModelDisplayName;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Only a TargetDeviceInfo change, matched case-insensitively, updates the display name.
        /// </summary>
        private void Target_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("TargetDeviceInfo", StringComparison.OrdinalIgnoreCase))
            {
                ITarget target = sender as ITarget;
                if (target != null) this.DisplayName = this.GetTargetInfoModelDisplayName(target.TargetDeviceInfo);
            }
        }

        #endregion
    }
}
