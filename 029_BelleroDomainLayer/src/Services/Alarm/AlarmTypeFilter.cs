/*
 * Lists the alarm types of the alarms held by a preceding AlarmAllVariableFilterItem. Once a type
 * is typed, it picks the alarms of that type and exposes them through GetCache for the next step.
 * GetItem returns the type names, not the alarms, so the chain gets its suggestions and its
 * selected objects from different methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Intellisense;

namespace Bellero.DomainLayer.Services.Alarm
{
    public class AlarmTypeFilter : IFilterItem
    {
        #region Constants and Fields

        protected const char Hyphen = '.';

        /// <summary>
        /// Holds one entry per alarm, so two alarms of the same type list that name twice.
        /// </summary>
        private IEnumerable<string> cache;

        private AlarmAllVariableFilterItem previousfilter;

        /// <summary>
        /// Set only when a token is given and a preceding variable filter is known; null until
        /// then.
        /// </summary>
        private IEnumerable<IAlarm> selectedAlarms;

        #endregion

        #region Properties

        public IEnumerable<IFilterItem> NextItems { get; set; }

        #endregion

        #region Public Methods and Operators

        public virtual object GetCache()
        {
            return this.selectedAlarms;
        }

        public virtual IEnumerable<string> GetFilterItem(string searchTerm)
        {
            return this.cache.Where(x => x.StartsWith(searchTerm, StringComparison.CurrentCultureIgnoreCase));
        }

        public virtual IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            if (filter != null)
            {
                // Kept across calls, so a later call with a null filter still reads the filter
                // seen earlier.
                this.previousfilter = filter as AlarmAllVariableFilterItem;
                if (this.previousfilter != null)
                {
                    var cache = this.previousfilter.GetCache() as IEnumerable<object>;
                    var results = cache.Cast<IAlarm>();
                    this.cache = results.Select(x => x.AlarmType.ToString());
                }
                else
                {
                    this.cache = new List<string>();
                }
            }

            if (!string.IsNullOrEmpty(token) && this.previousfilter != null && this.previousfilter != null)
            {
                var cache = this.previousfilter.GetCache() as IEnumerable<object>;
                var results = cache.Cast<IAlarm>();
                // Compares the token with AlarmType.ToString() exactly, case included.
                this.selectedAlarms = results.Where(x => x.AlarmType.ToString() == token);
            }

            return this.cache ?? Enumerable.Empty<object>();
        }

        public virtual bool HasItem(string token, IFilterItem filter)
        {
            return this.GetItem(token, filter).Any();
        }

        #endregion
    }
}
