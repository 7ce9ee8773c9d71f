/*
 * Decides whether alarms or alarm groups can still be added under the configured application
 * limits, and shows a localized message that names a limit. The Can methods read the current
 * counts from the alarm service, add the requested count and compare the total with the limits
 * object. The Create methods put the matching limit into a localized template and pass the text to
 * the message service. Checking and messaging are separate calls, so the caller decides whether to
 * show a message after a check fails.
 */
namespace Bellero.DomainLayer.Services.Alarm.ApplicationLimit
{
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Alarm;
    using Bellero.Infrastructure.Constants;
    using Bellero.SharedInterfaces.Interfaces;
    using WPFLocalizeExtension.Extensions;

    public class AlarmApplicationLimit : IAlarmApplicationLimit
    {
        #region Fields

        private readonly IAlarmService _alarmService;

        private readonly ApplicationLimitMessageService _applicationLimitMessageService;

        private readonly IApplicationLimits _applicationLimits;

        #endregion

        #region Constructors and Destructors

        public AlarmApplicationLimit(
            IAlarmService alarmService,
            IApplicationLimits applicationLimits,
            ApplicationLimitMessageService applicationLimitMessageService)
        {
            _alarmService = alarmService;
            _applicationLimits = applicationLimits;
            _applicationLimitMessageService = applicationLimitMessageService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A group is found only by exact, case-sensitive name equality, so an unknown name returns
        /// false just like a full group does. The limit is inclusive: with AlarmCount 98 and
        /// AlarmPerGroup 100, count 2 gives 100 and passes, while count 3 fails.
        /// </summary>
        public bool CanAddAlarm(string groupName, int count)
        {
            var group = _alarmService.AlarmGroups.FirstOrDefault(x => x.Name == groupName);
            if (group == null)
            {
                return false;
            }

            if (group.AlarmCount + count <= _applicationLimits.AlarmPerGroup)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// AlarmGroups is enumerated again on every call, and the limit is inclusive: with 10
        /// groups and a limit of 10, count 0 passes and count 1 fails.
        /// </summary>
        public bool CanAddGroup(int count)
        {
            if (_alarmService.AlarmGroups.Count() + count <= _applicationLimits.AlarmGroup)
            {
                return true;
            }

            return false;
        }

        public void CreateAlarmGroupMaxLimitInfo()
        {
            // The group limit fills placeholder {0} of the localized template and is formatted
            // with the invariant culture, so the number's format does not depend on the user's
            // locale.
            var message = string.Format(
                CultureInfo.InvariantCulture,
                LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_ALARM_GROUP", null, null),
                _applicationLimits.AlarmGroup);
            _applicationLimitMessageService.ShowMessage(message);
        }

        public void CreateAlarmMaxLimitInfo()
        {
            var message = string.Format(
                CultureInfo.InvariantCulture,
                LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_ALARM", null, null),
                _applicationLimits.AlarmPerGroup);
            _applicationLimitMessageService.ShowMessage(message);
        }

        #endregion
    }
}
