/*
 * Presents the alarm service's single operation log group as a filter option. The log is read once
 * in the constructor and wrapped in a one-element list. GetCache exposes that list, and
 * GetFilterItem matches it by name prefix, ignoring case.
 */
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.Alarm
{
    internal class OperationLogFilterItem : IFilterItem
    {
        private List<IOperationLog> cache;
        private IOperationLog operationLog;

        public OperationLogFilterItem(IAlarmService alarmService)
        {
            operationLog = alarmService.OperationLogGroup;
            cache = new List<IOperationLog>() { operationLog };
        }

        public IEnumerable<IFilterItem> NextItems { get; set; }

        public object GetCache()
        {
            return cache;
        }

        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            var names = cache.Where(x => x.Name.StartsWith(searchTerm, System.StringComparison.CurrentCultureIgnoreCase))?.Select(x => x.Name);
            return names;
        }

        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // An empty or null token returns the log. A non-empty token returns it only when it
            // equals the log's name exactly, case-sensitive; otherwise the result is an empty
            // list.
            if (!string.IsNullOrEmpty(token))
            {
                if(!operationLog.Name.Equals(token, System.StringComparison.CurrentCulture))
                {
                    return new List<object>();
                }
            }
            return cache;
        }

        public bool HasItem(string token, IFilterItem filter)
        {
            // True when the token names the log exactly or is empty.
            return GetItem(token, filter).Any();
        }
    }
}
