namespace Bellero.DomainLayer.Models.CrossReference.ScriptSourceFinder
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;

    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interfaces.Binding;
    using Bellero.DomainLayer.Interfaces.CrossReference;
    using Bellero.DomainLayer.Interfaces.Models.CrossReference;
    using Bellero.DomainLayer.Models.Binding.Alarm;
    using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
    using Bellero.Logging;
    

    #endregion

    /// <summary>
    /// This class represents an alarm in script source finder.
    /// </summary>
    public class AlarmInScriptSourceFinder : BaseScriptSourceFinder
    {
        #region Fields

        /// <summary>
        /// Target service of the project which needs to be used to get the screen by etting the id.
        /// </summary> 
        private readonly ITargetService _targetService;

        #endregion

        #region Fields

        /// <summary>
        /// This field indicates the binding data
        /// </summary>
        private IList<IDictionary<string, object>> _bindingData;

        /// <summary>
        /// This field indicates if property match is required
        /// </summary>
        private bool _isPropertyMatchRequired;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmInScriptSourceFinder" /> class.
        /// </summary>
        /// <param name="targetService">Target service of the project which needs to be used to get the screen by etting the id.</param>
        /// <param name="eventPublisher">The event publisher.</param>
        /// <param name="scriptStoreType">Type of the script store.</param>
        public AlarmInScriptSourceFinder(ITargetService targetService, IEventPublisher eventPublisher, IList<ScreenDesignItemType> scriptStoreType)
            : base(targetService, eventPublisher, scriptStoreType)
        {
            // Kept separately from the base copy so the binding service can be reached when
            // IsElementsMatched rebuilds the binding data.
            _targetService = targetService;
        }

        #endregion

        #region Base Class Methods

        /// <summary>
        /// This method finds the alarm variable tokens which matches the search criteria.
        /// </summary>
        /// <param name="rootOperations">The root operations.</param>
        /// <param name="sourceParameterItem">The source parameter item.</param>
        /// <param name="scopeItems">The scope items.</param>
        /// <param name="token">The cancellation token.</param>
        protected override void Find(ObservableCollection<TokenNode> rootOperations, SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // Materialized once so the same scope items can be walked for every matched token
            // without enumerating the source again.
            var allowedScopeItems = scopeItems as IScopeItem[] ?? scopeItems.ToArray();

            foreach (var root in rootOperations)
            {
                // Only the three token kinds this finder knows are examined; every other token in
                // the flattened tree is skipped.
                var matches = root.Flatten().Select(x => x.Token).Where(item => item is AlarmVariableToken || item is AlarmGroupVariableToken || item is OperationLogVariableToken);
                foreach (var matchedToken in matches)
                {
                    // The three checks are independent ifs rather than else-ifs, but a token is
                    // only ever one of these types, so at most one branch runs per token.
                    if (matchedToken is AlarmVariableToken alarmVariableToken && IsAlarmTokenMatched(alarmVariableToken, _bindingData))
                    {
                        // Reads _bindingData, which IsElementsMatched must already have filled for
                        // this search; Find is only reached after it returned true.
                        FindSearchItemsWithScope<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>(alarmVariableToken.Property, alarmVariableToken, allowedScopeItems);
                    }

                    if (matchedToken is AlarmGroupVariableToken alarmGroupVariableToken && IsAlarmGroupTokenMatched(alarmGroupVariableToken, _bindingData))
                    {
                        FindSearchItemsWithScope<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>(alarmGroupVariableToken.Property, alarmGroupVariableToken, allowedScopeItems);
                    }

                    if (matchedToken is OperationLogVariableToken operationLogVariableToken && IsOperationLogTokenTokenMatched(operationLogVariableToken, _bindingData))
                    {
                        // Operation log tokens use different event types from the alarm tokens, so
                        // the generic arguments must match the token's own declaration.
                        FindSearchItemsWithScope<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>(operationLogVariableToken.Property, operationLogVariableToken, allowedScopeItems);
                    }
                }
            }
        }

        /// <summary>
        /// This method finds the alarm variable tokens in the object scripts which matches the search criteria.
        /// </summary>
        /// <param name="scopeItems">The scope items.</param>
        /// <param name="token">The cancellation token.</param>
        protected override void FindUnloadedScripts(IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // One unloaded-screen pass per binding entry, so N entries mean N scans of the
            // unloaded scripts.
            foreach (var tempData in _bindingData)
            {
                // The lambda captures tempData per iteration, and _isPropertyMatchRequired is the
                // value set by the last IsElementsMatched call.
                FindBindingSourceInUnloadedScreen(arg => AlarmExpressionExtractionLogic.IsAlarmMatching(arg, tempData, _isPropertyMatchRequired, true), scopeItems, token, "Source");
            }
        }

        /// <summary>
        /// This method determines if the elements are matched in the source parameter item.
        /// </summary>
        /// <param name="sourceParameterItem">The source parameter item.</param>
        /// <returns><c>true</c> if matched; otherwise; <c>false</c>.</returns>
        protected override bool IsElementsMatched(SourceParameterItem sourceParameterItem)
        {
            // Returns null when the item is not a binding item or lacks "Source" or
            // "BindingSourceValue"; CreateBindingData is then called on that null value.
            var bindingSourceValue = GetBindingSourceValue(sourceParameterItem, out var source);
            // Without the internal binding service or the "Alarm" implementor no binding data can
            // be built, so the search is abandoned for this store.
            if (!(_targetService.BindingService is IBindingServiceInternal bindingServiceInternal))
            {
                return false;
            }

            if (!(bindingServiceInternal.GetBindingImplementor("Alarm") is AlarmBindingImp imp))
            {
                return false;
            }

            // Replaces the binding data and the property-match flag on every call, so each store
            // type works from the most recent source item.
            _bindingData = AlarmExpressionExtractionLogic.CreateBindingData(bindingSourceValue, source, _targetService, imp, out _isPropertyMatchRequired);

            // An empty list means nothing to look for, which stops the caller before any script is
            // searched.
            return _bindingData.Any();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does the name of the alarm group and the unique name of the alarm group match.
        /// </summary>
        /// <param name="alarmGroupVariableToken">the token.</param>
        /// <param name="objectType">Type of the binding object.</param>
        /// <param name="data">The binding data.</param>
        /// <returns>true when they are matching; otherwise; <c>false</c>.</returns>
        private bool DoAlarmGroupAndObjectMatch(AlarmGroupVariableToken alarmGroupVariableToken, object objectType, IDictionary<string, object> data)
        {
            // Any missing input counts as no match rather than an error, so one bad binding entry
            // cannot stop the search.
            if (data == null)
            {
                return false;
            }

            if (objectType == null)
            {
                return false;
            }

            if (alarmGroupVariableToken == null || alarmGroupVariableToken.SelectedObjectName == null)
            {
                return false;
            }

            /*This first condition will check for any alarm variable in global scripts. Target name is not composed of Alarm Group in second condition*/
            if (objectType.ToString() == AlarmBindObjectType.Alarm.ToString())
            {
                // An Alarm entry needs both the name and the full property path to equal the
                // token's object name and property, compared ordinally and case-sensitively.
                if (!data.TryGetValue("Name", out string name))
                {
                    return false;
                }

                if (!data.TryGetValue("Property", out var property))
                {
                    return false;
                }

                var pathName = new List<string>();
                // The property path is flattened and joined with dots, e.g. segments "A" and "B"
                // give "A.B".
                SearchHelper.GetProperties(property as Dictionary<string, object>, pathName);
                var main = string.Join(".", pathName);

                if ((alarmGroupVariableToken.SelectedObjectName.Equals(name, StringComparison.Ordinal)) && (alarmGroupVariableToken.Property.Equals(main, StringComparison.Ordinal)))
                {
                    return true;
                }
            }

            /*This check will find for alarm variables in screen and object scripts */
            if (objectType.ToString() == AlarmBindObjectType.AlarmGroupObjects.ToString())
            {
                if (!data.TryGetValue("Name", out string name))
                {
                    return false;
                }

                // Without a property match only the part before the first dot is compared, so
                // "Grp.Item" matches a binding named "Grp".
                if (!_isPropertyMatchRequired)
                {
                    if (alarmGroupVariableToken.SelectedObjectName != null && alarmGroupVariableToken.SelectedObjectName.Split('.')[0] == name)
                    {
                        return true;
                    }
                }
                else
                {
                    // With a property match the whole selected object name has to equal the
                    // binding name.
                    if (alarmGroupVariableToken.SelectedObjectName == name)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is alarm group token matched] [the specified alarm group variable token].
        /// </summary>
        /// <param name="alarmGroupVariableToken">The alarm group variable token.</param>
        /// <param name="bindingData">The binding data.</param>
        /// <returns>
        ///   <c>true</c> if [is alarm group token matched] [the specified alarm group variable token]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsAlarmGroupTokenMatched(AlarmGroupVariableToken alarmGroupVariableToken, IList<IDictionary<string, object>> bindingData)
        {
            // Tokens with no object name or property can never match and are rejected before the
            // binding data is walked.
            if (string.IsNullOrEmpty(alarmGroupVariableToken.SelectedObjectName) || string.IsNullOrEmpty(alarmGroupVariableToken.Property))
            {
                return false;
            }

            foreach (IDictionary<string, object> tempData in bindingData)
            {
                if (tempData.TryGetValue("AlarmBindObjectType", out var type))
                {
                    if (type.ToString() == AlarmBindObjectType.AlarmRecord.ToString())
                    {
                        // Entries missing the group name or name are skipped so a later entry can
                        // still match.
                        if (!tempData.TryGetValue("AlarmGroupName", out var alarmGroupName) || !tempData.TryGetValue("Name", out string propertyName))
                        {
                            continue;
                        }

                        tempData.TryGetValue("VariableName", out string variableName);

                        if (!tempData.TryGetValue("Property", out var property))
                        {
                            continue;
                        }

                        var pathName = new List<string>();
                        SearchHelper.GetProperties(property as Dictionary<string, object>, pathName);
                        // The token property was already checked non-empty at entry, so only this
                        // branch is reachable.
                        if (!string.IsNullOrEmpty(alarmGroupVariableToken.Property))
                        {
                            // Dashes in the binding name become underscores and only the first
                            // path segment is used, e.g. group "G", name "a-b", path "P" gives
                            // "G.a_b.P".
                            if (alarmGroupVariableToken.SelectedObjectName != null &&
                                alarmGroupVariableToken.SelectedObjectName + "." + alarmGroupVariableToken.Property ==
                                alarmGroupName + "." + propertyName.Replace("-", "_") + "." +
                                pathName.FirstOrDefault())
                            {
                                return true;
                            }
                        }
                        else if (alarmGroupVariableToken.SelectedObjectName != null)
                        {
                            if (alarmGroupVariableToken.SelectedObjectName == alarmGroupName + "." + (variableName ?? string.Empty) + "_" + pathName.FirstOrDefault())
                            {
                                return true;
                            }
                        }

                        // An AlarmRecord entry that does not match leaves the later entries to
                        // be tested.
                        continue;
                    }

                    // Other binding types fall through to the object and alarm-variable rules.
                    if (DoAlarmGroupAndObjectMatch(alarmGroupVariableToken, type, tempData))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This function determines if alarm token is matched
        /// </summary>
        /// <param name="alarmVariableToken">the token.</param>
        /// <param name="bindingData">the binding data.</param>
        /// <returns>true when matching; otherwise; false.</returns>
        private bool IsAlarmTokenMatched(AlarmVariableToken alarmVariableToken, IList<IDictionary<string, object>> bindingData)
        {
            if (string.IsNullOrEmpty(alarmVariableToken.SelectedObjectName) || string.IsNullOrEmpty(alarmVariableToken.Property))
            {
                return false;
            }

            foreach (IDictionary<string, object> tempData in bindingData)
            {
                // Entries without a type or property are skipped instead of ending the search.
                if (!tempData.TryGetValue("AlarmBindObjectType", out var type) || !tempData.TryGetValue("Property", out var property))
                {
                    continue;
                }

                var pathName = new List<string>();
                SearchHelper.GetProperties(property as IDictionary<string, object>, pathName);
                var main = string.Join(".", pathName);

                if (type.ToString() == AlarmBindObjectType.Alarm.ToString() && pathName.Any())
                {
                    // A dotted path must equal the token property exactly; a single segment is
                    // compared for membership in the path list.
                    return main == alarmVariableToken.Property || (!main.Contains(".") && pathName.Contains(alarmVariableToken.Property));
                }

                // Only AlarmRecord entries whose group name is exactly "Alarm" take this
                // rule; an empty path matches any property.
                if (type.ToString() == AlarmBindObjectType.AlarmRecord.ToString() && tempData.TryGetValue("AlarmGroupName", out string groupName) && groupName == "Alarm")
                {
                    // The first entry that reaches either rule settles the result without looking
                    // at the rest.
                    return string.IsNullOrEmpty(main) || main == alarmVariableToken.Property;
                }
            }

            return false;
        }

        /// <summary>
        /// This function determines if operation log token is matched
        /// </summary>
        /// <param name="operationLogVariableToken">The token.</param>
        /// <param name="bindingData">The binding data.</param>
        /// <returns>true when matching; otherwise; false.</returns>
        private bool IsOperationLogTokenTokenMatched(OperationLogVariableToken operationLogVariableToken, IList<IDictionary<string, object>> bindingData)
        {
            if (string.IsNullOrEmpty(operationLogVariableToken.SelectedObjectName) || string.IsNullOrEmpty(operationLogVariableToken.Property))
            {
                return false;
            }

            foreach (IDictionary<string, object> tempData in bindingData)
            {
                // The name has to match first; without a required property match that alone is
                // enough.
                if (tempData.TryGetValue("Name", out string name) && operationLogVariableToken.SelectedObjectName == name)
                {
                    if (_isPropertyMatchRequired)
                    {
                        if (!tempData.TryGetValue("Property", out var property))
                        {
                            continue;
                        }

                        var pathName = new List<string>();
                        SearchHelper.GetProperties(property as Dictionary<string, object>, pathName);
                        // A missing or empty path skips this entry so another entry with the same
                        // name can still match.
                        if (operationLogVariableToken.Property == null || !pathName.Any())
                        {
                            continue;
                        }

                        // Equals here is ordinal and case-sensitive on the dotted path.
                        return operationLogVariableToken.Property.Equals(string.Join(".", pathName));
                    }

                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
