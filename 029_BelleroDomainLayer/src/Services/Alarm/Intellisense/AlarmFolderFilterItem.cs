/*
 * Narrows alarms by one segment of their dot-separated variable name, at a zero-based folder
 * level, as one step of a filter chain. GetItem takes its starting set from the previous filter (a
 * group filter or a shallower folder filter) and keeps the alarms whose segment at this level
 * equals the token. It then sets NextItems to a deeper folder filter, or to the all-variables
 * chain when no alarm goes deeper. GetFilterItem offers completion text from the inherited cache,
 * so its suggestions follow whatever set GetItem last left there. Example: at level 1,
 * "Line1.Pump.Speed" is filed under "Pump".
 */
namespace Bellero.DomainLayer.Services.Alarm.Intellisense
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Services.Alarm;
    using Bellero.DomainLayer.Interface.Services.Intellisense;
    using Bellero.DomainLayer.Services.Intellisense;

    public class AlarmFolderFilterItem : AlarmAllVariableFilterItem
    {
        #region Fields

        /// <summary>
        /// Zero-based index into the split variable name; level 0 is the first segment.
        /// </summary>
        private int _folderLevel;

        #endregion

        #region Constructors and Destructors

        public AlarmFolderFilterItem(IAlarmService alarmService, int folderLevel)
            : base(alarmService)
        {
            _folderLevel = folderLevel;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Duplicates are not removed, so two alarms under "Line1.Pump" both yield "Pump" for
        /// search term "pu" at level 1.
        /// </summary>
        public override IEnumerable<string> GetFilterItem(string searchTerm)
        {
            // The variable name is split on dots and its segment at this folder level is matched
            // by prefix, ignoring case; names with fewer segments than the level are skipped.
            return cache.Where(x => AlarmRecordHelper.GetAlarmVariableName(x).Split('.').Length > _folderLevel
                                    && AlarmRecordHelper.GetAlarmVariableName(x).Split('.')[_folderLevel].StartsWith(
                                                     searchTerm,
                                                     StringComparison.CurrentCultureIgnoreCase))
                        .Select(GetDisplayValue);
        }

        public override IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // Becomes true when some alarm has a segment at this level but none has one beyond it,
            // meaning this level is the last folder.
            var subfolder = false;
            if (filter != null)
            {
                var groupFilterItem = filter as AlarmGroupFilterItem;
                if (groupFilterItem != null)
                {
                    // From a group filter, only the first cached group is used. Only its alarms
                    // whose names contain at least one dot, and so sit in a folder, are kept. If
                    // no group is found, cache stays unchanged.
                    var group = (groupFilterItem.GetCache() as IEnumerable<object>).FirstOrDefault() as IAlarmGroup;
                    if (group != null)
                    {
                        cache =
                            group.Alarms.Where(
                                alarm =>
                                AlarmRecordHelper.GetAlarmVariableName(alarm).Split('.').Skip(1).Any());
                    }
                }
                else
                {
                    var folderFilterItem = filter as AlarmFolderFilterItem;
                    if (folderFilterItem != null)
                    {
                        cache = (folderFilterItem.GetCache() as IEnumerable<object>).Cast<IAlarm>();
                        // If no alarm reaches this level the set is emptied. Example: at level 2,
                        // "A.B" splits into [A, B], and Skip(2) leaves nothing.
                        if (cache.Any(x => AlarmRecordHelper.GetAlarmVariableName(x).Split('.').Skip(_folderLevel)
                                                            .Any()))
                        {
                            // Example: at level 1, if every name looks like "A.B", none has a
                            // segment at index 2, so subfolder is set.
                            if (!cache.Any(x => AlarmRecordHelper.GetAlarmVariableName(x).Split('.')
                                                                 .Skip(_folderLevel + 1).Any()))
                            {
                                subfolder = true;
                            }
                        }
                        else
                        {
                            cache = new List<IAlarm>();
                        }
                    }
                    else
                    {
                        // Any other filter type empties the set. A null filter leaves the cache as
                        // it was.
                        cache = new List<IAlarm>();
                    }
                }
            }

            if (!string.IsNullOrEmpty(token))
            {
                var itemsToDisplay = new List<IAlarm>();
                foreach (var item in cache)
                {
                    // Exact, case-sensitive equality, unlike the case-insensitive prefix match in
                    // GetFilterItem. At level 1, "Line1.Pump.Speed" matches "Pump" but not "pump".
                    if (AlarmRecordHelper.GetAlarmVariableName(item).Split('.').Skip(_folderLevel).FirstOrDefault() == token)
                    {
                        itemsToDisplay.Add(item);
                    }
                }

                cache = itemsToDisplay;
            }

            // NextItems is rebuilt on every call. The deeper folder filter carries its own
            // all-variables chain as its next step.
            if (!subfolder)
            {
                NextItems = new List<IFilterItem>
                                {
                                    new AlarmFolderFilterItem(alarmService, _folderLevel + 1) 
                                        { NextItems = new List<IFilterItem> { CreateAllVariableFilterHierarchy() } }
                                };
            }
            else
            {
                NextItems = new List<IFilterItem>
                                {
                                    CreateAllVariableFilterHierarchy()
                                };
            }

            return cache ?? Enumerable.Empty<object>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the chain of an AlarmTypeFilter followed by a PropertyFilterItem, and returns its
        /// head.
        /// </summary>
        private IFilterItem CreateAllVariableFilterHierarchy()
        {
            var allVariablesItem = new AlarmTypeFilter();
            var allVariableFilter = new PropertyFilterItem();
            allVariablesItem.NextItems = new List<IFilterItem> { allVariableFilter };
            return allVariablesItem;
        }

        /// <summary>
        /// Returns the segment at this level. It relies on the length check in GetFilterItem, since
        /// a shorter name would throw here.
        /// </summary>
        private string GetDisplayValue(IAlarm alarm)
        {
            AlarmRecordHelper.GetAlarmVariableName(alarm);
            var splittedVariableName =
                AlarmRecordHelper.GetAlarmVariableName(alarm).Split('.');
            var last = splittedVariableName.Skip(_folderLevel + 1).Any();
            return splittedVariableName[_folderLevel];
        }

        #endregion
    }
}
