namespace Bellero.DomainLayer.Services.Alarm
{
    using Interface;
    using Interface.Models;
    using Interface.Models.Binding;
    using Interface.Models.Device;
    using Interface.Models.Recipe;
    using Interface.Models.Validations;
    using Interface.Services.Alarm;
    using SharedInterfaces.Extensions;
    using SharedInterfaces.Interfaces;
    using System;
    using Utilities;

    /// <summary>
    /// Alarm service implementation class
    /// </summary>
    internal sealed partial class AlarmService : CoreServiceBase, IAlarmService
    {
        /// <summary>
        /// Updates the error if the unsupported data is in target switching.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="dataValue">The data value.</param>
        /// <param name="storage">The storage to check.</param>
        /// <param name="isSupported">Whether the target supports the storage.</param>
        private void UpdateError(IDataModel model, string propertyName, int dataValue, Storages storage, bool isSupported)
        {
            // The property name is split on '.' so a dotted path resolves to a nested property; a
            // name that resolves to nothing or to a non-bindable property yields null and no error
            // is added.
            var property = model.Properties.GetProperty(propertyName.Split('.')) as IBindableProperty;
            // Only the storage matching the selected value gets an entry, so callers can test
            // every storage against the same value and at most one adds an error.
            if (dataValue == (int)storage)
            {
                if (!isSupported)
                {
                    // Same error key at both levels; the level alone tells whether the chosen
                    // storage is missing on the target.
                    property?.AddError(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_STORAGE", string.Empty));
                }
                else
                {
                    property?.AddError(new ErrorIdentifier(ErrorLevels.Info, "ERROR_INVALID_STORAGE", string.Empty));
                }
            }
        }
        /// <summary>
        /// Validates the data storage on target changed event.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="target">The target.</param>
        private void ValidateDataStorageOnTargetchange(IDataModel model, string propertyName, ITarget target)
        {
            if (model?.Properties != null && target?.TargetDeviceInfo != null)
            {
                object dataValue = model.Properties[propertyName];

                // A zero SD card or USB port count means the device lacks that storage.
                bool isSDSupported = target.TargetDeviceInfo.SDCard > 0 ? true : false;
                bool isUSBSupported = target.TargetDeviceInfo.UsbPortCount > 0 ? true : false;

                string seriesName = target.TargetDeviceInfo.SeriesName;
                // Internal memory is supported only for these two series names; the comparison is
                // exact and case-sensitive.
                bool isIntMemSupported = seriesName == "HMIST6" || seriesName == "ST6000";

                //Data Enabled Condition.
                bool isDataEnabled = (bool)model.Properties["ExportData;Enabled"];
                // A missing or non-numeric value parses as false and no entry is added at all.
                bool isDesiredDataValue = int.TryParse(dataValue?.ToString(), out int value);
                // When export is disabled the choice is not checked, so no entry is added.
                if (isDesiredDataValue && isDataEnabled)
                {
                    UpdateError(model, propertyName, value, Storages.SDCard, isSDSupported);
                    UpdateError(model, propertyName, value, Storages.USBStorage, isUSBSupported);
                    UpdateError(model, propertyName, value, Storages.LocalStorage, isIntMemSupported);
                }
            }
        }
        /// <summary>
        /// Validates the save in location on target changed event.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="target">The target.</param>
        private void ValidateSaveInOnTargetchange(IDataModel model, string propertyName, ITarget target)
        {
            // Without a model or target device info, nothing is validated or flagged.
            if (model?.Properties != null && target?.TargetDeviceInfo != null)
            {
                object dataValue = model.Properties[propertyName];
                bool isSDSupported = target.TargetDeviceInfo.SDCard > 0;
                bool isUSBSupported = target.TargetDeviceInfo.UsbPortCount > 0;
                bool isInvalid = false;
                // Unlike the export check, a value that does not parse still adds an Info entry,
                // since isInvalid stays false.
                if (int.TryParse(dataValue?.ToString(), out int value))
                {
                    // Here 1 is checked against SD card support and 2 against USB port support;
                    // other values are never flagged as errors.
                    if (((value == 1) && isSDSupported == false) ||
                        ((value == 2) && isUSBSupported == false))
                    {
                        isInvalid = true;
                    }
                }

                if (isInvalid)
                {
                    (model?.Properties?.GetProperty(propertyName) as IBindableProperty)?
                          .AddError(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_STORAGE", string.Empty));
                }
                else
                {
                    (model?.Properties?.GetProperty(propertyName) as IBindableProperty)?
                          .AddError(new ErrorIdentifier(ErrorLevels.Info, "ERROR_INVALID_STORAGE", string.Empty));
                }
            }
        }
    }
}
