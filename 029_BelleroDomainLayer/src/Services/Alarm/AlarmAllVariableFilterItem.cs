/*
 * Supplies alarm variable names as suggestions for a filter step that follows an alarm group step.
 * GetItem takes the first alarm group from the preceding AlarmGroupFilterItem's cache, keeps the
 * alarms whose variable name has no dot, and narrows them to a typed token. GetFilterItem and
 * GetCache then read that stored result, so GetItem has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Intellisense;

namespace Bellero.DomainLayer.Services.Alarm
{
    public class AlarmAllVariableFilterItem : IFilterItem
    {
        #region Constants and Fields

        protected const char Dot = '.';

        protected IAlarmService alarmService;

        /// <summary>
        /// Lazy query set by GetItem; it stays null until GetItem receives a non-null filter.
        /// </summary>
        protected IEnumerable<IAlarm> cache;

        #endregion

        #region Constructors and Destructors

        public AlarmAllVariableFilterItem(IAlarmService alarmService)
        {
            this.alarmService = alarmService;
        }

        #endregion

        #region Properties

        public IEnumerable<IFilterItem> NextItems { get; set; }

        #endregion

        #region Public Methods and Operators

        public virtual object GetCache()
        {
            return this.cache;
        }

        public virtual IEnumerable<string> GetFilterItem(string searchTerm)
        {
            return
                (this.cache ?? Enumerable.Empty<IAlarm>()).Where(x => AlarmRecordHelper.GetAlarmVariableName(x).StartsWith(searchTerm, StringComparison.CurrentCultureIgnoreCase))
                    .Select(x => AlarmRecordHelper.GetAlarmVariableName(x));
        }

        public virtual IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            if (filter != null)
            {
                if (filter is AlarmGroupFilterItem alarmGroupFilterItem)
                {
                    if ((alarmGroupFilterItem.GetCache() as IEnumerable<object>).FirstOrDefault() is IAlarmGroup selectedAlarmGroup)
                    {
                        // A split length of 1 means the name has no dot: "Pump1" is kept and
                        // "Pump1.Speed" is dropped.
                        this.cache = selectedAlarmGroup.Alarms.Where(alarm => AlarmRecordHelper.GetAlarmVariableName(alarm).Split(Dot).Length == 1);
                    }
                }
                else
                {
                    this.cache = new List<IAlarm>();
                }
            }

            // With a null filter the stored result is kept, so the token narrows whatever an
            // earlier call left. The match is exact and case-sensitive.
            if (!string.IsNullOrEmpty(token))
            {
                this.cache = this.cache?.Where(x => AlarmRecordHelper.GetAlarmVariableName(x) == token);
            }

            return this.cache ?? Enumerable.Empty<object>();
        }

        /// <summary>
        /// This calls GetItem, so it also replaces the stored result.
        /// </summary>
        public virtual bool HasItem(string token, IFilterItem filter)
        {
            return this.GetItem(token, filter).Any();
        }

        #endregion
    }
}
