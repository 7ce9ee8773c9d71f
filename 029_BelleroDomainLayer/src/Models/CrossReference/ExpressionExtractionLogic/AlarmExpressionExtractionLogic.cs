/*
 * Turns a textual alarm search expression into binding-data dictionaries and then finds the
 * registered alarm binding sources that match them. CreateBindingData splits the expression into a
 * key and properties. A wildcard key is expanded against alarm group names and the keywords
 * "Alarm" and "OperationLog", with -1 standing for a non-group keyword. Each id/name pair is
 * turned by the alarm service into a dictionary stamped with bind type, group id and group name.
 * ExtractBindingOutOfExpression takes such a dictionary and searches the AlarmBindingImp stores:
 * by its bind type when property matching is on, or across every store when it is off.
 * IsAlarmMatching picks a per-type comparer, and the comparers share SafeCompare and the property
 * lists built by SearchHelper.GetProperties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Bellero.Utilities;

using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.Binding.Alarm;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;

namespace Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic
{
    /// <summary>
    /// Provide logic to create alarm bindingsource.
    /// </summary>
    internal sealed class AlarmExpressionExtractionLogic
    {
        #region Public method

        /// <summary>
        /// function to create binding data.
        /// </summary>
        /// <param name="bindingSource">object containing binding data.</param>
        /// <param name="source">alarm expression.</param>
        /// <param name="targetService">ITargetService.</param>
        /// <param name="alarmGroupBindingImplementor">Alarm binding implementer.</param>
        /// <param name="isPropertyMatchRequired">indication whether matching based on property is needed.</param>
        /// <returns>list of binding data.</returns>
        public static IList<IDictionary<string, object>> CreateBindingData(IDictionary<string, object> bindingSource,
            string source, ITargetService targetService, AlarmBindingImp alarmGroupBindingImplementor, out bool isPropertyMatchRequired)
        {
            // Stays empty, rather than null, whenever no entry can be built, so callers can
            // iterate it without a check.
            List<IDictionary<string, object>> bindingData = new List<IDictionary<string, object>>();
            // Defaults to true and is overwritten in both main branches below; the two early-out
            // paths (wildcard in a property, and wildcard key with properties) return with it
            // still true.
            isPropertyMatchRequired = true;

            // Gives the leading key plus the remaining property names; only the key may carry
            // wildcard characters, as the next check shows.
            string key = SearchHelper.GetKeyAndPropertiesFromExpression(source, out var properties);

            // A wildcard inside any property is not supported, so such a search yields no bindings
            // at all.
            if (properties.Any(SearchHelper.HasWildChar))
            {
                return bindingData;
            }

            //extract id from the tree and create binding out of that.
            if (SearchHelper.HasWildChar(key) && !properties.Any())
            {
                // Only reached when the key has a wildcard and there are no properties, so the
                // helper reports property matching as not required and appends nothing to the
                // names.
                Dictionary<int, string> expressions = GetIdOfSearchKeyword(key, properties, targetService, out isPropertyMatchRequired);

                if (expressions == null)
                {
                    return null;
                }

                // Each pair is an alarm group id with its name, or -1 with a keyword; pairs the
                // alarm service cannot turn into a binding dictionary come back null and are
                // skipped.
                foreach (var binding in expressions)
                {
                    IDictionary<string, object> bindingDataEntry = GetBindingSourceFromSearchString(binding, targetService);
                    if (bindingDataEntry == null)
                    {
                        continue;
                    }

                    bindingData.Add(bindingDataEntry);
                }

                // The shared key -1 holds only one keyword, so a key that also matches "Alarm"
                // gets its Alarm entry here.
                if (expressions.TryGetValue(-1, out string sharedKeyword) && sharedKeyword != "Alarm" && ContainsSearch(key, "Alarm") != null)
                {
                    // Value -1 with "Alarm" does not contain "OperationLog", so the bind type
                    // comes from the alarm service's string lookup rather than the OperationLog
                    // shortcut.
                    IDictionary<string, object> alarmEntry = GetBindingSourceFromSearchString(new KeyValuePair<int, string>(-1, "Alarm"), targetService);
                    if (alarmEntry != null)
                    {
                        bindingData.Add(alarmEntry);
                    }
                }
            }
            else if (!SearchHelper.HasWildChar(key))
            {
                // With a plain key the expression is taken literally, and property matching is
                // needed only when the expression named properties.
                isPropertyMatchRequired = properties.Any();
                // An AlarmGroupId already present in the caller's data is reused; the unboxing
                // cast needs it to be a boxed int, otherwise it throws.
                if (bindingSource.TryGetValue("AlarmGroupId", out object id))
                {
                    // The whole expression, not just the key, is passed on, so the group name
                    // later taken from it is the text before the first dot.
                    IDictionary<string, object> bindingDataEntry = GetBindingSourceFromSearchString(new KeyValuePair<int, string>((int)id, source), targetService);
                    if (bindingDataEntry != null)
                    {
                        bindingData.Add(bindingDataEntry);
                    }
                }
                else
                {
                    // Without a known group the id -1 is used; if the expression then contains
                    // "OperationLog" the bind type is fixed to OperationLog instead of being
                    // looked up.
                    IDictionary<string, object> bindingDataEntry = GetBindingSourceFromSearchString(new KeyValuePair<int, string>(-1, source), targetService);
                    if (bindingDataEntry != null)
                    {
                        bindingData.Add(bindingDataEntry);
                    }
                }
            }
            // A wildcard key combined with properties fits neither branch, so that case also ends
            // here with an empty list.
            return bindingData;
        }

        /// <summary>
        /// create binding source accordingly
        /// </summary>
        /// <param name="bindingSource">Object containing binding data.</param>
        /// <param name="source">alarm expression.</param>
        /// <param name="targetService">ITargetService.</param>
        /// <param name="alarmGroupBindingImplementor">Alarm binding implementer.</param>
        /// <param name="doPropertyMatch">indication whether property match is required</param>
        /// <returns>list of iBindingSource.</returns>
        public static IList<IBindingSource> ExtractBindingOutOfExpression(IDictionary<string, object> bindingSource, string source,
            ITargetService targetService, AlarmBindingImp alarmGroupBindingImplementor, bool doPropertyMatch)
        {
            // A null dictionary yields null rather than an empty list, which callers must handle
            // separately.
            if (bindingSource == null)
            {
                return null; 
            }

            // A missing type leaves a null string; with property matching on, none of the type
            // comparisons in the search then succeed and the result is null.
            bindingSource.TryGetValue("AlarmBindObjectType", out object alarmBindObjectType);

            // The type is passed as text because the search compares it against
            // AlarmBindObjectType names converted with ToString.
            return SearchBindingSourceBasedOnAlarm(bindingSource, alarmBindObjectType?.ToString(), alarmGroupBindingImplementor, targetService, doPropertyMatch);
        }

        /// <summary>
        /// match binding source with binding data.
        /// </summary>
        /// <param name="bindingSource">binding source.</param>
        /// <param name="bindingData">binding data.</param>
        /// <param name="doPropertyMatch">indication whether to do property match.</param>
        /// <param name="isTokenSearch">indication whether search is a token search.</param>
        /// <returns>true if matching else false.</returns>
        public static bool IsAlarmMatching(IBindingSource bindingSource, IDictionary<string, object> bindingData, bool doPropertyMatch, bool isTokenSearch = false)
        {
            // The first type test that succeeds decides which comparer runs; only the alarm record
            // comparer receives isTokenSearch.
            if (bindingSource is AlarmRecordBindingSource alarmRecordBindingSource)
            {
                return MatchAlarmRecordBindingSource(alarmRecordBindingSource, bindingData, doPropertyMatch, isTokenSearch);   
            }

            if (bindingSource is AllAlarmsBindingSource allAlarmsBindingSource)
            {
                return MatchAllAlarmsBindingSource(allAlarmsBindingSource, bindingData, doPropertyMatch);
            }

            if (bindingSource is AlarmGroupObjectsBindingSource alarmGroupObjectsBindingSource)
            {
                return MatchAlarmGroupObjectsBindingSource(alarmGroupObjectsBindingSource, bindingData, doPropertyMatch);
            }

            if (bindingSource is AlarmGroupBindingSource alarmGroupBindingSource)
            {
                return MatchAlarmGroupBindingSource(alarmGroupBindingSource, bindingData, doPropertyMatch);
            }

            if (bindingSource is OperationLogBindingSource operationLogBindingSource)
            {
                return MatchOperationLogBindingSource(operationLogBindingSource, bindingData, doPropertyMatch);
            }

            // Binding sources of any other type never match.
            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// function to match for the search
        /// </summary>
        /// <param name="key">key to be used.</param>
        /// <param name="referenceData">reference data to be used.</param>
        /// <returns>SearchToken.</returns>
        private static string ContainsSearch(string key, string referenceData)
        {
            // Convert a simple wildcard pattern to a valid regular expression pattern
            string pattern = SearchHelper.ReplaceWildcardWithValidPattern(key);

            // If search key contains any special characters then do pattern match
            if (SearchHelper.HasWildChar(pattern) && IsWildCardPatternMatch(referenceData, pattern))
            {
                // The reference word is returned, not the key, so a caller gets the canonical
                // name, e.g. "Alarm" for a pattern that matches it.
                return referenceData;
            }

            // Exact equality covers keys with no wildcard, where no pattern match was attempted.
            if (key == referenceData)
            {
                return referenceData;
            }

            // Null tells callers that the keyword does not apply to this key.
            return null;
        }

        /// <summary>
        /// function to match for the search
        /// </summary>
        /// <param name="key">key to be used.</param>
        /// <param name="targetService">targetservice containing alarm data.</param>
        /// <returns>dictionary containing id, name pair of expressions.</returns>
        private static Dictionary<int, string> ContainsSearchForAlarmGroup(string key, ITargetService targetService)
        {
            // Keyed by GroupId, so each group can appear only once in the result.
            Dictionary<int, string> searchResult = new Dictionary<int, string>();

            #region alarm group

            // Walks every alarm group the alarm service holds; the pattern is rebuilt on each pass
            // from the same key.
            foreach (IAlarmGroup alarmGroup in targetService.AlarmService.AlarmGroups)
            {
                // Convert a simple wildcard pattern to a valid regular expression pattern
                string pattern = SearchHelper.ReplaceWildcardWithValidPattern(key);

                // If search key contains any special characters then do pattern match
                if (SearchHelper.HasWildChar(pattern))
                {
                    // The regex is only tried when the converted key still contains a wildcard
                    // character.
                    if (IsWildCardPatternMatch(alarmGroup.Name, pattern))
                    {
                        // Dictionary.Add throws if the same GroupId is added twice.
                        searchResult.Add(alarmGroup.GroupId, alarmGroup.Name);
                    }
                }

                // An exact name match adds the group even when the key has no wildcard.
                if (key == alarmGroup.Name)
                {
                    searchResult.Add(alarmGroup.GroupId, alarmGroup.Name);
                }
            }

            #endregion alarm group

            // Holds only groups; the "Alarm" and "OperationLog" keywords are added by the caller
            // under -1.
            return searchResult;
        }

        /// <summary>
        /// do wild card search for all possible matching alarm types.
        /// </summary>
        /// <param name="data">data containing details about alarm bindingsource to extract.</param>
        /// <param name="alarmBindingImp">IAlarmBindingImp containing bindings.</param>
        /// <param name="targetService">ITargetService.</param>
        /// <returns>list of matching binding source.</returns>
        private static IList<IBindingSource> DoWildCardAlarmTypeMatch(IDictionary<string, object> data, AlarmBindingImp alarmBindingImp, ITargetService targetService)
        {
            // Reads the fields stamped onto the data by GetBindingSourceFromSearchString; absent
            // keys leave defaults.
            data.TryGetValue("Name", out object name);
            // This overload yields the id as an int, which the checks below compare against 0 and
            // pass straight to the finders.
            data.TryGetValue("AlarmGroupId", out int alarmGroupId);
            data.TryGetValue("AlarmGroupName", out object alarmGroupName);
            data.TryGetValue("Property", out object properties);

            List<string> propList = new List<string>();
            SearchHelper.GetProperties(properties as Dictionary<string, object>, propList);

            List<IBindingSource> bindingSources = new List<IBindingSource>();

            // Reused by every section below to hold that section's result before it is appended.
            IList<IBindingSource> bindingSourcesToBeAdded;

            //match search with all alarm types.
            #region allAlarms

            if (alarmGroupId <= 0)
            {
                // An id of zero or less, which covers the -1 used for keywords, means no
                // particular group, so the all-alarms store is searched; property matching is off
                // throughout this method.
                bindingSourcesToBeAdded = FindAllAlarmBinding(alarmBindingImp, data, false);
                if (bindingSourcesToBeAdded != null)
                {
                    bindingSources.AddRange(bindingSourcesToBeAdded);
                }
            }

            #endregion allAlarms

            #region Operationlog

            // The operation log store is searched for every request, whatever the group id.
            bindingSourcesToBeAdded = FindOperationLogBinding(alarmBindingImp, data, false);
            if (bindingSourcesToBeAdded != null)
            {
                bindingSources.AddRange(bindingSourcesToBeAdded);
            }

            #endregion Operationlog

            #region Alarm group

            // Group lookup needs a Name; FindAlarmGroup resolves the id from the given name when
            // the id is not positive.
            if (name != null)
            {
                bindingSourcesToBeAdded = FindAlarmGroup(alarmGroupId, name.ToString(), data, alarmBindingImp, targetService, false);
                if (bindingSourcesToBeAdded != null)
                {
                    bindingSources.AddRange(bindingSourcesToBeAdded);
                }
            }

            #endregion Alarm group

            #region Alarm group object

            if (name != null)
            {
                // All alarm group object sources sit under one key, so the matcher alone decides
                // which belong to this data.
                bindingSourcesToBeAdded = FindAlarmGroupObject(data, alarmBindingImp, false);
                if (bindingSourcesToBeAdded != null)
                {
                    bindingSources.AddRange(bindingSourcesToBeAdded);
                }
            }

            #endregion Alarm group object

            #region Alarm record

            if (data.TryGetValue("Level", out object val))
            {
                propList.Insert(0, val.ToString());
            }

            if (data.TryGetValue("VariableName", out val))
            {
                // prepend variable name in propList
                propList.Insert(0, val.ToString());
            }

            if (alarmGroupName != null)
            {
                // Record search needs a group name because FindAlarmRecordBinding resolves an id
                // of -1 by name.
                bindingSourcesToBeAdded = FindAlarmRecordBinding(alarmGroupId, alarmGroupName.ToString(), data, alarmBindingImp, targetService, false);
            }

            // If the record search was skipped, this still holds the previous section's result.
            if (bindingSourcesToBeAdded != null)
            {
                bindingSources.AddRange(bindingSourcesToBeAdded);
            }

            #endregion Alarm record

            // Results from all sections are concatenated in section order.
            return bindingSources;
        }

        /// <summary>
        /// function to extract dictionary containing uupdated alarm sources
        /// </summary>
        /// <param name="bindingData">dictionary containing binding data.</param>
        /// <returns>extracted dictionary.</returns>
        private static IDictionary<string, object> ExtractSourceFromBindingData(IDictionary<string, object> bindingData)
        {
            // The alarm service's binding dictionary nests the searchable data two levels deep,
            // under "Source" and then "Source" again.
            bindingData.TryGetValue("Source", out object source);

            if (source is IDictionary<string, object> dictionary)
            {
                dictionary.TryGetValue("Source", out object searchSource);
                // A missing or non-dictionary inner value yields null, which
                // GetBindingSourceFromSearchString treats as no binding.
                return searchSource as IDictionary<string, object>;
            }

            return null;
        }

        private static IList<IBindingSource> FindAlarmGroup(int alarmGroupId, string alarmGroupName, IDictionary<string, object> bindingSource, AlarmBindingImp alarmBindingImp, ITargetService targetService, bool doPropertyMatch)
        {
            // A null or empty name gives null, which callers skip before adding results.
            if (string.IsNullOrEmpty(alarmGroupName))
            {
                return null;
            }

            BindingSourceKeyValuePair bindingSourceKeyValuePair;

            // Zero or negative ids mean unknown, so the group is found by name; an unknown name
            // ends the search with null.
            if (alarmGroupId <= 0)
            {
                IAlarmGroup alarmGroup = targetService.AlarmService.FindGroupByName(alarmGroupName);
                if (alarmGroup is null)
                {
                    return null;
                }

                bindingSourceKeyValuePair = new BindingSourceKeyValuePair { Id = alarmGroup.GroupId };
            }
            else
            {
                bindingSourceKeyValuePair = new BindingSourceKeyValuePair { Id = alarmGroupId };
            }

            // Works on a copy of the store built with AlarmBindingSourceKeyComparer, so the lookup
            // key, which sets only Id, is compared through that comparer.
            Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> alarmGroupDictionary = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(alarmBindingImp.AlarmBindingStore.AlarmGroupDictionary, new AlarmBindingSourceKeyComparer());
            // A missing group leaves the collection null before it is handed to ConvertToList.
            alarmGroupDictionary.TryGetValue(bindingSourceKeyValuePair, out WeakCollection<IBindingSource> iBindingSources);
            // Keeps only the sources that IsAlarmMatching accepts against the search data.
            return SearchHelper.ConvertToList(iBindingSources, IbindingSource => IsAlarmMatching(IbindingSource, bindingSource, doPropertyMatch));
        }

        private static IList<IBindingSource> FindAlarmGroupObject(IDictionary<string, object> bindingSource, AlarmBindingImp alarmBindingImp, bool doPropertyMatch)
        {
            // Reads from a copy of the store and takes the single "AlarmGroupObjects" collection.
            Dictionary<string, WeakCollection<IBindingSource>> alarmGroupObjectDictionary = new Dictionary<string, WeakCollection<IBindingSource>>(alarmBindingImp.AlarmBindingStore.AlarmGroupObjectsDictionary);
            alarmGroupObjectDictionary.TryGetValue("AlarmGroupObjects", out var iBindingSources);
            return SearchHelper.ConvertToList(iBindingSources, IbindingSource => IsAlarmMatching(IbindingSource, bindingSource, doPropertyMatch));
        }

        private static IList<IBindingSource> FindAlarmRecordBinding(int alarmGroupId, string alarmGroupName, IDictionary<string, object> bindingSource, AlarmBindingImp alarmBindingImp, ITargetService targetService, bool doPropertyMatch)
        {
            BindingSourceKeyValuePair bindingSourceKeyValuePair;
            // Only exactly -1 triggers a name lookup; an id of 0 is used as-is, unlike
            // FindAlarmGroup, which resolves every id of zero or less.
            if (alarmGroupId == -1)
            {
                IAlarmGroup alarmGroup = targetService.AlarmService.FindGroupByName(alarmGroupName);
                if (alarmGroup is null)
                {
                    return null;
                }

                bindingSourceKeyValuePair = new BindingSourceKeyValuePair { Id = alarmGroup.GroupId };
            }
            else
            {
                bindingSourceKeyValuePair = new BindingSourceKeyValuePair { Id = alarmGroupId };
            }

            // The group-to-record map is copied with the same key comparer so the Id-only key can
            // find its entry.
            Dictionary<BindingSourceKeyValuePair, AlarmRecordBindingStore> alarmRecordDictionary = new Dictionary<BindingSourceKeyValuePair, AlarmRecordBindingStore>(alarmBindingImp.AlarmBindingStore.AlarmGroupAndRecordMap, new AlarmBindingSourceKeyComparer());
            alarmRecordDictionary.TryGetValue(bindingSourceKeyValuePair, out var alarmRecordBindingStore);

            List<IBindingSource> searchResult = new List<IBindingSource>();
            // A group with no record store gives null, not the empty list created just above.
            if (alarmRecordBindingStore == null)
            {
                return null;
            }

            // Each entry is one record's collection of binding sources within the group.
            foreach (KeyValuePair<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> binding in alarmRecordBindingStore._alarmRecordDictionary)
            {
                // A null collection stops the scan and returns what was collected so far; records
                // after it are not examined.
                if (binding.Value == null)
                {
                    return searchResult;
                }
                foreach (IBindingSource iBindingSource in binding.Value)
                {
                    // Each source is tested individually with the record comparer, without token
                    // search.
                    if (IsAlarmMatching(iBindingSource, bindingSource, doPropertyMatch))
                    {
                        searchResult.Add(iBindingSource);
                    }
                }
            }

            return searchResult;
        }

        private static IList<IBindingSource> FindAllAlarmBinding(AlarmBindingImp alarmBindingImp, IDictionary<string, object> bindingSource, bool doPropertyMatch)
        {
            // All-alarm sources are kept under the single key "Alarm" in a copied dictionary.
            Dictionary<string, WeakCollection<IBindingSource>> allAlarmsDictionary = new Dictionary<string, WeakCollection<IBindingSource>>(alarmBindingImp.AllAlarmsDictionary);
            allAlarmsDictionary.TryGetValue("Alarm", out var iBindingSources);
            return SearchHelper.ConvertToList(iBindingSources, IbindingSource => IsAlarmMatching(IbindingSource, bindingSource, doPropertyMatch));
        }

        private static IList<IBindingSource> FindOperationLogBinding(AlarmBindingImp alarmBindingImp, IDictionary<string, object> bindingSource, bool doPropertyMatch)
        {
            Dictionary<string, WeakCollection<IBindingSource>> operationLogDictionary = new Dictionary<string, WeakCollection<IBindingSource>>(alarmBindingImp.OperationLogDictionary);
            // Operation log sources are kept under the single key "OperationLog".
            operationLogDictionary.TryGetValue("OperationLog", out var iBindingSources);
            return SearchHelper.ConvertToList(iBindingSources, IbindingSource => IsAlarmMatching(IbindingSource, bindingSource, doPropertyMatch));
        }

        private static IDictionary<string, object> GetBindingSourceFromSearchString(KeyValuePair<int, string> expression, ITargetService targetService)
        {
            string alarmBindObjectType;
            // Only a non-group entry (-1) naming OperationLog gets its type directly; everything
            // else, group names included, is typed by the alarm service.
            if (expression.Key == -1 && expression.Value.Contains("OperationLog"))
            {
                alarmBindObjectType = AlarmBindObjectType.OperationLog.ToString();
            }
            else
            {
                alarmBindObjectType = targetService.AlarmService.GetBindingTypeByString(expression.Value);
            }

            // Builds a two-way binding with an AnyValue placeholder and the chosen type and id;
            // null means the service rejected the string.
            IDictionary<string, object> dictionary = targetService.AlarmService.CreateBindingDictionary(expression.Value, "TwoWay", new AnyValue(), alarmBindObjectType, expression.Key);
            if (dictionary == null)
            {
                return null;
            }

            // Only the inner source dictionary is kept and returned, so the outer binding wrapper
            // is dropped.
            IDictionary<string, object> searchSource = ExtractSourceFromBindingData(dictionary);
            if (searchSource == null)
            {
                return null;
            }

            // update searchSource wherever required.
            searchSource["AlarmBindObjectType"] = alarmBindObjectType;
            // Type and id are written back so later matchers and ExtractBindingOutOfExpression can
            // read them from the same dictionary.
            searchSource["AlarmGroupId"] = expression.Key;
            if (expression.Value != null)
            {
                // Group name is the text before the first dot, e.g. "Tank1.Level.Value" gives
                // "Tank1" and "Alarm.Count" gives "Alarm"; the all-alarms comparer later compares
                // against this value.
                string alarmGroupName = expression.Value.Split('.')[0];
                searchSource["AlarmGroupName"] = alarmGroupName;
            }

            return searchSource;
        }

        //fetch id from string.
        /// <summary>
        /// function to fetch id of different search keyword : alarmGroup, Alarm, Operationlog
        /// Alarm group need special searching procedure. Alarm, operationlog are matched directly
        /// </summary>
        /// <param name="key">key to be matched</param>
        /// <param name="properties">properties of the expression.</param>
        /// <param name="targetService">targetservice containing alarm data.</param>
        /// <param name="isPropertyMatchRequired">indication whether property match should be done.</param>
        /// <returns>dictionary containing id, name pair of expressions.</returns>
        private static Dictionary<int, string> GetIdOfSearchKeyword(string key, IList<string> properties, ITargetService targetService, out bool isPropertyMatchRequired)
        {
            // Property matching is required only when properties were given.
            isPropertyMatchRequired = properties.Any();

            // Group ids come first; the keyword entries are then added under the non-group id -1.
            Dictionary<int, string> expressions = ContainsSearchForAlarmGroup(key, targetService);
            Dictionary<int, string> extractedExpressions = new Dictionary<int, string>(expressions.Count);

            foreach (KeyValuePair<int, string> expression in expressions)
            {
                // With properties, each group name is rejoined with them, e.g. group "Tank1" and
                // properties ["A","B"] give "Tank1.A.B".
                if (properties.Any())
                {
                    extractedExpressions.Add(expression.Key, expression.Value + "." + string.Join(".", properties));
                }
                else
                {
                    extractedExpressions.Add(expression.Key, expression.Value);
                }
            }

            // "Alarm" is stored under -1 when the key matches it, by pattern or exactly.
            string extractedName = ContainsSearch(key, "Alarm");
            if (extractedName != null)
            {
                if (properties.Any())
                {
                    extractedExpressions[-1] = extractedName + "." + string.Join(".", properties);
                }
                else
                {
                    extractedExpressions[-1] = extractedName;
                }
            }

            // "OperationLog" writes to the same -1 slot, so when both keywords match only
            // OperationLog remains here; CreateBindingData adds the Alarm entry back.
            extractedName = ContainsSearch(key, "OperationLog");
            if (extractedName != null)
            {
                if (properties.Any())
                {
                    extractedExpressions[-1] = extractedName + "." + string.Join(".", properties);
                }
                else
                {
                    extractedExpressions[-1] = extractedName;
                }
            }

            // Never null; it may be empty when nothing matched.
            return extractedExpressions;
        }

        /// <summary>
        /// function to match input against a wild card pattern.
        /// </summary>
        /// <param name="input">input to be matched.</param>
        /// <param name="pattern">wild card pattern.</param>
        /// <returns>true if matching else false.</returns>
        private static bool IsWildCardPatternMatch(string input, string pattern)
        {
            // The pattern is passed through SearchHelper.SpecialCharacters once more before use.
            pattern = SearchHelper.SpecialCharacters(pattern);
            // Regex.IsMatch succeeds on a match anywhere in the input unless the pattern itself is
            // anchored.
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// match alarm group binding source with binding data.
        /// </summary>
        /// <param name="alarmGroupBindingSource">AlarmGroupBindingSource.</param>
        /// <param name="bindingData">Dictionary<string, object> containig binding data.</param>
        /// <param name="doPropertyMatch">indication whether property match is required.</param>
        /// <returns>true if matching else false.</returns>
        private static bool MatchAlarmGroupBindingSource(AlarmGroupBindingSource alarmGroupBindingSource, IDictionary<string, object> bindingData,
            bool doPropertyMatch)
        {
            // Group sources match on Name, and on their property list only when property matching
            // is on.
            alarmGroupBindingSource.SourceValue.TryGetValue("Name", out object sourceName);
            alarmGroupBindingSource.SourceValue.TryGetValue("Property", out object sourceProperty);

            bindingData.TryGetValue("Name", out object bindingDataName);
            bindingData.TryGetValue("Property", out object bindingDataProperty);

            List<string> propList = new List<string>();
            // Both sides are flattened into ordered property-name lists so they can be compared as
            // sequences.
            SearchHelper.GetProperties(sourceProperty as IDictionary<string, object>, propList);

            List<string> searchPropList = new List<string>();
            SearchHelper.GetProperties(bindingDataProperty as IDictionary<string, object>, searchPropList);

            // The lists are not strings, so SafeCompare falls to its sequence branch: ["A","B"]
            // against ["B","A"] fails, while two empty lists match.
            return SafeCompare<string>(sourceName, bindingDataName) && (!doPropertyMatch || SafeCompare<string>(propList, searchPropList));
        }

        /// <summary>
        /// match alarm group objects binding source with binding data.
        /// </summary>
        /// <param name="alarmGroupObjectsBindingSource"> alarm group objects binding source.</param>
        /// <param name="bindingData">Dictionary<string, object> containig binding data.</param>
        /// <param name="doPropertyMatch">indication whether property match is required.</param>
        /// <returns>true if matching else false.</returns>
        private static bool MatchAlarmGroupObjectsBindingSource(AlarmGroupObjectsBindingSource alarmGroupObjectsBindingSource, IDictionary<string, object> bindingData,
            bool doPropertyMatch)
        {
            // Group object sources need both group id and group name to agree; Level and
            // properties count only with property matching.
            alarmGroupObjectsBindingSource.SourceValue.TryGetValue("AlarmGroupId", out object sourceAlarmGroupId);
            alarmGroupObjectsBindingSource.SourceValue.TryGetValue("Property", out object sourceProperty);
            alarmGroupObjectsBindingSource.SourceValue.TryGetValue("Level", out object sourceLevel);
            alarmGroupObjectsBindingSource.SourceValue.TryGetValue("AlarmGroupName", out object sourceAlarmGroupName);

            bindingData.TryGetValue("AlarmGroupId", out object bindingDataAlarmGroupId);
            bindingData.TryGetValue("Property", out object bindingDataProperty);
            bindingData.TryGetValue("Level", out object bindingDataLevel);
            bindingData.TryGetValue("AlarmGroupName", out object bindingDataAlarmGroupName);

            List<string> propList = new List<string>();
            SearchHelper.GetProperties(sourceProperty as IDictionary<string, object>, propList);

            List<string> searchPropList = new List<string>();
            SearchHelper.GetProperties(bindingDataProperty as IDictionary<string, object>, searchPropList);

            // The id is compared as a boxed int, so a stored id of another numeric type never
            // matches.
            return SafeCompare<int>(sourceAlarmGroupId, bindingDataAlarmGroupId) && SafeCompare<string>(sourceAlarmGroupName, bindingDataAlarmGroupName) && (!doPropertyMatch ||
                    (SafeCompare<string>(sourceLevel, bindingDataLevel) && SafeCompare<string>(propList, searchPropList)));
        }

        /// <summary>
        /// match alarm record binding source with binding data.
        /// </summary>
        /// <param name="alarmRecordBindingSource">AlarmRecordBindingSource.</param>
        /// <param name="bindingData">Dictionary<string, object> containig binding data.</param>
        /// <param name="doPropertyMatch">indication whether property match is required.</param>
        /// <param name="isTokenSearch">indication whether the search is a token search.</param>
        /// <returns>true if matching else false.</returns>
        private static bool MatchAlarmRecordBindingSource(AlarmRecordBindingSource alarmRecordBindingSource, IDictionary<string, object> bindingData, bool doPropertyMatch,
            bool isTokenSearch = false)
        {
            // These fields come from the record's own source data and are compared with the search
            // data read below.
            alarmRecordBindingSource.SourceValue.TryGetValue("AlarmGroupId", out object sourceAlarmGroupId);
            alarmRecordBindingSource.SourceValue.TryGetValue("AlarmGroupName", out object sourceAlarmGroupName);
            alarmRecordBindingSource.SourceValue.TryGetValue("Level", out string sourceLevel);
            alarmRecordBindingSource.SourceValue.TryGetValue("Name", out object sourceName);
            alarmRecordBindingSource.SourceValue.TryGetValue("VariableName", out string sourceVariableName);
            alarmRecordBindingSource.SourceValue.TryGetValue("Property", out object sourceProperty);

            List<string> propList = new List<string>();
            SearchHelper.GetProperties(sourceProperty as IDictionary<string, object>, propList);

            // The search id is read as an int and boxed again when passed to SafeCompare, so the
            // source id must also be a boxed int to match.
            bindingData.TryGetValue("AlarmGroupId", out int searchAlarmGroupId);
            bindingData.TryGetValue("AlarmGroupName", out object searchAlarmGroupName);
            bindingData.TryGetValue("Level", out object searchLevel);
            bindingData.TryGetValue("VariableName", out string searchVariableName);
            bindingData.TryGetValue("Name", out object searchVariableTag);
            bindingData.TryGetValue("Property", out object searchProperty);

            List<string> searchPropList = new List<string>();
            SearchHelper.GetProperties(searchProperty as IDictionary<string, object>, searchPropList);

            // A token search with no group id (-1) matches by group name alone and ignores the
            // source's id.
            if (isTokenSearch && searchAlarmGroupId == -1 && SafeCompare<string>(sourceAlarmGroupName, searchAlarmGroupName))
            {
                // Here the search VariableName must be source variable name, dot, level, e.g.
                // "Temp" and "High" give "Temp.High"; properties must then match in order.
                return !doPropertyMatch || (searchVariableName == sourceVariableName + "." + sourceLevel && searchPropList.SequenceEqual(propList));
            }
            else
            {
                // Every other case requires both group id and group name to agree.
                if (SafeCompare<int>(sourceAlarmGroupId, searchAlarmGroupId) && SafeCompare<string>(sourceAlarmGroupName, searchAlarmGroupName))
                {
                    if (doPropertyMatch)
                    {
                        if (isTokenSearch)
                        {
                            if (SafeCompare<string>(sourceLevel, searchLevel))
                            {
                                // Token searches compare Name with variable name, hyphen, level,
                                // e.g. "Temp-High"; a null variable name gives "-High".
                                if (SafeCompare<string>((sourceVariableName ?? string.Empty) + "-" + (sourceLevel), searchVariableTag))
                                {
                                    return searchPropList.SequenceEqual(propList);
                                }
                            }

                            // Any token mismatch in level or tag ends here.
                            return false;
                        }
                        else
                        {
                            // Without token search, the record's own Name is compared directly
                            // against the search Name, together with Level and properties.
                            return SafeCompare<string>(sourceLevel, searchLevel) &&
                                SafeCompare<string>(sourceName, searchVariableTag) && searchPropList.SequenceEqual(propList);
                        }
                    }

                    // Without property matching, agreeing group id and name are enough.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// match all alarms binding source with binding data.
        /// </summary>
        /// <param name="allAlarmsBindingSource">AllAlarmsBindingSource.</param>
        /// <param name="bindingData">Dictionary<string, object> containig binding data.</param>
        /// <param name="doPropertyMatch">indication whether property match is required.</param>
        /// <returns>true if matching else false.</returns>
        private static bool MatchAllAlarmsBindingSource(AllAlarmsBindingSource allAlarmsBindingSource, IDictionary<string, object> bindingData,
            bool doPropertyMatch)
        {
            // A "Alarm.LogCount" element with no source object never matches.
            if (allAlarmsBindingSource.ElementName == "Alarm.LogCount" && allAlarmsBindingSource.SourceObject == null)
            {
                return false;
            }

            allAlarmsBindingSource.SourceValue.TryGetValue("Property", out object sourceProperty);
            allAlarmsBindingSource.SourceValue.TryGetValue("Name", out object sourceName);

            bindingData.TryGetValue("Property", out object bindingDataProperty);
            bindingData.TryGetValue("Name", out object bindingDataName);
            bindingData.TryGetValue("AlarmGroupName", out object bindingDataAlarmGroupName);

            List<string> propList = new List<string>();
            SearchHelper.GetProperties(sourceProperty as IDictionary<string, object>, propList);

            List<string> searchPropList = new List<string>();
            SearchHelper.GetProperties(bindingDataProperty as IDictionary<string, object>, searchPropList);

            // With property matching, Name and ordered properties both must agree.
            if (doPropertyMatch)
            {
                if (SafeCompare<string>(sourceName, bindingDataName) && SafeCompare<string>(propList, searchPropList))
                {
                    return true;
                }

            }
            else
            {
                // Without property matching, the source Name is checked against the search's
                // AlarmGroupName, which GetBindingSourceFromSearchString sets to "Alarm" for an
                // expression such as "Alarm.Count".
                if (SafeCompare<string>(sourceName, bindingDataAlarmGroupName))
                {
                    return true;
                }
            }

            // Reached when the chosen comparison fails.
            return false;
        }

        /// <summary>
        /// match operation log binding source with binding data.
        /// </summary>
        /// <param name="operationLogBindingSource">OperationLogBindingSource.</param>
        /// <param name="bindingData">Dictionary<string, object> containig binding data.</param>
        /// <param name="doPropertyMatch">indication whether property match is required.</param>
        /// <returns>true if matchinng else false.</returns>
        private static bool MatchOperationLogBindingSource(OperationLogBindingSource operationLogBindingSource, IDictionary<string, object> bindingData, bool doPropertyMatch)
        {
            // Operation log sources match on Name, and on ordered properties only with property
            // matching.
            operationLogBindingSource.SourceValue.TryGetValue("Name", out object sourceName);
            operationLogBindingSource.SourceValue.TryGetValue("Property", out object sourceProperty);

            bindingData.TryGetValue("Name", out object bindingDataName);
            bindingData.TryGetValue("Property", out object bindingDataProperty);

            List<string> propList = new List<string>();
            SearchHelper.GetProperties(sourceProperty as IDictionary<string, object>, propList);

            List<string> searchPropList = new List<string>();
            SearchHelper.GetProperties(bindingDataProperty as IDictionary<string, object>, searchPropList);

            return SafeCompare<string>(sourceName, bindingDataName) &&
                    (!doPropertyMatch || propList.SequenceEqual(searchPropList));
        }

        /// <summary>
        /// function to compare shoft using tye information.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source">object source.</param>
        /// <param name="target">object target.</param>
        /// <returns>true if objects are equal else false.</returns>
        private static bool SafeCompare<T>(object source, object target)
        {
            // If either of the arguments is null, return false
            if (source == null || target == null)
            {
                // Two nulls also give false, so a key missing on both sides never counts as equal.
                return false;
            }

            // Both values of type T are compared with Equals, e.g. boxed ints 3 and 3 give true.
            if (source is T sourceT && target is T targetT)
            {
                return sourceT.Equals(targetT);
            }

            // Sequences of T compare element by element in order; strings never get here for
            // T=string because the branch above already caught them.
            if (source is IEnumerable<T> sourceEnum && target is IEnumerable<T> targetEnum)
            {
                return sourceEnum.SequenceEqual(targetEnum);
            }

            // Mismatched types fail, e.g. a boxed int 3 against the string "3".
            return false;
        }

        /// <summary>
        /// function to match alarm for binding source, object and properties
        /// </summary>
        /// <param name="data">dictionary (specified data).</param>
        /// <param name="alarmBindObjectType">alarm object type.</param>
        /// <param name="alarmBindingImp">alarmgroup binding implementer.</param>
        /// <param name="targetService">targetservice.</param>
        /// <param name="doPropertyMatch">indication whether to perform property match.</param>
        /// <returns>list of matching alarm binding sources.</returns>
        private static IList<IBindingSource> SearchBindingSourceBasedOnAlarm(IDictionary<string, object> data, string alarmBindObjectType, AlarmBindingImp alarmBindingImp, ITargetService targetService,
            bool doPropertyMatch)
        {
            // Name, group id and group name decide which store is searched and whether the search
            // can run.
            data.TryGetValue("Name", out object name);
            data.TryGetValue("AlarmGroupId", out object alarmGroupId);
            data.TryGetValue("AlarmGroupName", out object alarmGroupName);
            data.TryGetValue("Property", out object properties);

            List<string> propList = new List<string>();
            SearchHelper.GetProperties(properties as Dictionary<string, object>, propList);

            // Without property matching the type is ignored and every store is tried through the
            // wildcard search.
            if (!doPropertyMatch)
            {
                return DoWildCardAlarmTypeMatch(data, alarmBindingImp, targetService);
            }

            // With property matching, exactly one store is searched, chosen by the bind type text.
            if (alarmBindObjectType == AlarmBindObjectType.Alarm.ToString())
            {
                return FindAllAlarmBinding(alarmBindingImp, data, doPropertyMatch: true);
            }
            else if (alarmBindObjectType == AlarmBindObjectType.OperationLog.ToString())
            {
                return FindOperationLogBinding(alarmBindingImp, data, doPropertyMatch: true);
            }
            else if (alarmBindObjectType == AlarmBindObjectType.AlarmGroup.ToString() && name != null)
            {
                // A missing id becomes -1 so FindAlarmGroup resolves the group by name.
                if (alarmGroupId == null)
                {
                    alarmGroupId = -1;
                }

                // The cast needs the stored id to be a boxed int.
                return FindAlarmGroup((int)alarmGroupId, name.ToString(), data, alarmBindingImp, targetService, doPropertyMatch: true);
            }
            else if (alarmBindObjectType == AlarmBindObjectType.AlarmGroupObjects.ToString() && name != null)
            {
                // Requires a Name even though the group object comparer does not read it.
                return FindAlarmGroupObject(data, alarmBindingImp, doPropertyMatch: true);
            }
            else if (alarmBindObjectType == AlarmBindObjectType.AlarmRecord.ToString() && alarmGroupId != null && alarmGroupName != null)
            {
                if (data.TryGetValue("Level", out object val))
                {
                    propList.Insert(0, val.ToString());
                }

                if (data.TryGetValue("VariableName", out val))
                {
                    // prepend name in propList
                    propList.Insert(0, val.ToString());
                }

                // The id is unboxed to int; an id of -1 makes FindAlarmRecordBinding look the
                // group up by name.
                return FindAlarmRecordBinding((int)alarmGroupId, alarmGroupName.ToString(), data, alarmBindingImp, targetService, doPropertyMatch: true);
            }

            // Null is returned for a missing or unknown type, or when the fields that type needs
            // are absent.
            return null;
        }

        #endregion
    }
}
