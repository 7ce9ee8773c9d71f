/*
 * Supplies the alarm service's alarm groups to a chained filter. GetFilterItem offers group names
 * starting with the typed text, ignoring case, and GetItem or HasItem resolve a full token to
 * matching groups. The groups are read once at construction into _cache, which GetCache exposes to
 * other filter items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Alarm
{
    internal class AlarmGroupFilterItem : IFilterItem    {
        private IEnumerable<IAlarmGroup> _cache;

        public AlarmGroupFilterItem(IAlarmService alarmService)
        {
            _cache = alarmService.AlarmGroups;
        }
        public IEnumerable<IFilterItem> NextItems { get; set; }

        public object GetCache()
        {
            return _cache;
        }

        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            var names = _cache.Where(x => x.Name.StartsWith(searchTerm,StringComparison.CurrentCultureIgnoreCase))?.Select(x=>x.Name);
            return names;
        }

        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            if(!String.IsNullOrEmpty(token))
            {
                // Reassigning _cache makes the narrowing persist: after token "Pump", later calls
                // see only groups named exactly "Pump".
                _cache = _cache?.Where(x => x.Name.Equals(token, StringComparison.CurrentCulture));
            }

            return _cache ?? Enumerable.Empty<object>();
        }

        public bool HasItem(string token, IFilterItem filter)
        {
            return GetItem(token,filter).Any();
        }
    }
}
