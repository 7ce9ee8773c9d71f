namespace Domain.Core.Common
{
    using System.Collections.Generic;
    using Domain.Core.SystemArchitecture;
    using Domain.Core.TargetManagement;

    /// <summary>
    /// The count limits of the open project. The target's are the limits the panel catalogue gives its model
    /// (<c>NoOfVariables</c>, <c>NumberOfObjectsPerPage</c>, <c>NumberOfPopups</c>), read again when the target changes, and
    /// 255 ranges a range converter; the user's take over where set. A limit no file gives is 0.
    /// </summary>
    public class ApplicationLimits : IApplicationLimits
    {
        private readonly ITargetService _targetService;
        private readonly ITargetProvider _targetProvider;
        private TargetDeviceInfo _deviceInfo;
        private ApplicationLimitValues _defaultLimits;

        public ApplicationLimits(ITargetService targetService, ITargetProvider targetProvider)
        {
            _targetService = targetService;
            _targetProvider = targetProvider;
        }

        public int UsbBarCodeReader { get; }

        public int ObjectPerScreen => Limit(DeviceInfo(), "NumberOfObjectsPerPage");

        public int Popups => Limit(DeviceInfo(), "NumberOfPopups");

        public int FileManager { get; }

        public int MaxArrayElements { get; }

        public ApplicationLimitValues DefaultLimits
        {
            get
            {
                var deviceInfo = DeviceInfo();
                if (_defaultLimits == null || deviceInfo != _deviceInfo)
                {
                    _deviceInfo = deviceInfo;
                    _defaultLimits = new ApplicationLimitValues { RangeConverter = 255, Variables = Limit(deviceInfo, "NoOfVariables") };
                }

                return _defaultLimits;
            }
        }

        public ApplicationLimitValues UserDefinedLimits { get; set; }

        private TargetDeviceInfo DeviceInfo()
        {
            var target = _targetService.GetCurrentTargetAsync().GetAwaiter().GetResult();
            return target == null ? null : _targetProvider.GetTargetDeviceInfo(target.Series, target.Model);
        }

        private static int Limit(TargetDeviceInfo deviceInfo, string name) =>
            deviceInfo != null && deviceInfo.Limits.TryGetValue(name, out var limit) ? limit : 0;
    }
}
