namespace Domain.Core.Common
{
    using System.Collections.Generic;
    using Domain.Core.SystemArchitecture;
    using Domain.Core.TargetManagement;

    /// <summary>
    /// The count limits of the open project. The target's are the limits the panel catalogue gives its model
    /// (<c>NoOfVariables</c>, <c>NumberOfObjectsPerPage</c>, <c>NumberOfPopups</c>), read again when the target changes, and
    /// 255 ranges a range converter; the user's, kept and saved with the open project, take over where set. A limit no
    /// file gives is 0.
    /// </summary>
    public class ApplicationLimits : IApplicationLimits
    {
        private readonly ITargetService _targetService;
        private readonly ITargetProvider _targetProvider;
        private readonly ProjectStore _store;
        private TargetDeviceInfo _deviceInfo;
        private UserDefinedLimits _defaultLimits;

        public ApplicationLimits(ITargetService targetService, ITargetProvider targetProvider, ProjectStore store)
        {
            _targetService = targetService;
            _targetProvider = targetProvider;
            _store = store;
        }

        public int UsbBarCodeReader { get; }

        public int ObjectPerScreen => Limit(DeviceInfo(), "NumberOfObjectsPerPage");

        public int Popups => Limit(DeviceInfo(), "NumberOfPopups");

        public int FileManager { get; }

        public int MaxArrayElements { get; }

        public UserDefinedLimits DefaultLimits
        {
            get
            {
                var deviceInfo = DeviceInfo();
                if (_defaultLimits == null || deviceInfo != _deviceInfo)
                {
                    _deviceInfo = deviceInfo;
                    _defaultLimits = new UserDefinedLimits { RangeConverter = 255, Variables = Limit(deviceInfo, "NoOfVariables") };
                }

                return _defaultLimits;
            }
        }

        public UserDefinedLimits UserDefinedLimits
        {
            get => _store.UserDefinedLimits;
            set => _store.UserDefinedLimits = value;
        }

        /// <summary>The user's limits become the open project's, a change that its next save keeps.</summary>
        public void UpdateLimit(UserDefinedLimits userDefinedLimits, StoreInfo storeInfo)
        {
            UserDefinedLimits = userDefinedLimits;
            _store.IsChanged = true;
        }

        private TargetDeviceInfo DeviceInfo()
        {
            var target = _targetService.GetCurrentTargetAsync().GetAwaiter().GetResult();
            return target == null ? null : _targetProvider.GetTargetDeviceInfo(target.Series, target.Model);
        }

        private static int Limit(TargetDeviceInfo deviceInfo, string name) =>
            deviceInfo != null && deviceInfo.Limits.TryGetValue(name, out var limit) ? limit : 0;
    }
}
