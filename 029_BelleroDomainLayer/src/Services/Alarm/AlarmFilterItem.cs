/*
 * Offers the single keyword "Alarm" (Defaults.Alarm) as a suggestion. Once that keyword is typed,
 * it passes the whole alarm configuration from the alarm service on as the cache for the next
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Intellisense;

namespace Bellero.DomainLayer.Services.Alarm
{
    class AlarmFilterItem : IFilterItem
    {
        #region Fields

        /// <summary>
        /// One-element list holding the configuration object read once in the constructor. If the
        /// service later returns a different object, this list does not pick it up.
        /// </summary>
        private readonly List<IAllAlarm> _cache;

        #endregion

        #region Constructors and Destructors

        public AlarmFilterItem(IAlarmService alarmService)
        {
            var allAlarm = alarmService.AllAlarmConfig;
            _cache = new List<IAllAlarm> { allAlarm };
        }

        #endregion

        #region Properties

        public IEnumerable<IFilterItem> NextItems { get; set; }

        #endregion

        #region Public Methods

        public object GetCache()
        {
            return _cache;
        }

        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            // With one entry this yields at most one "Alarm": "al" gives it and "x" gives nothing.
            return _cache.Where(x => Defaults.Alarm.StartsWith(searchTerm, StringComparison.CurrentCultureIgnoreCase)).Select(x => Defaults.Alarm);
        }

        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // A null or empty token is accepted. Any other token must equal "Alarm" exactly, case
            // included.
            if (!string.IsNullOrEmpty(token) && !Defaults.Alarm.Equals(token, StringComparison.CurrentCulture))
            {
                return Enumerable.Empty<object>();
            }

            return _cache;
        }

        public bool HasItem(string token, IFilterItem filter)
        {
            return this.GetItem(token, filter).Any();
        }

        #endregion
    }
}
