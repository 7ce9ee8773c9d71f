/*
 * Migrates an alarm table's column filter into a ColumnFilter struct holding a system error group
 * flag and an alarm group binding. Both parts walk the same Criteria nodes under the Columns
 * filter and pass each criterion's Data text through RemoveIfStartsWith with [Undefined]. They
 * then compare the result with the system error group name, ignoring case. When that group is
 * enabled, a matching criterion sets the flag and is left out of the binding.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V24;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class ColumnFilter : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        /// <summary>
        /// Resolved once per instance from the service locator. It supplies whether the system
        /// error group is enabled and what its name is.
        /// </summary>
        private readonly IAlarmServiceReader _alarmServiceReader;

        public ColumnFilter(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
            _alarmServiceReader = Utility.ServiceLocator.Resolve<IAlarmServiceReader>();
        }

        public IDictionary<string, object> Migrate()
        {
            // The system error flag is true only when that group is enabled and some filter
            // criteria's data names it, matched the same way as the binding list skips it.
            List<object> contents = new List<object>
            {
                Utility.GetDictionary("SystemErrorGroup",
                    PropertyValueType.Bool,
                    (_alarmServiceReader.IsSystemErrorGroupEnabled &&
                    HasSystemErrorGroupCriteria())),
                Utility.GetDictionary("AlarmGroups", PropertyValueType.String, GetAlarmGroupBinding())
            };

            return Utility.GetDictionary("ColumnFilter", PropertyValueType.Struct, contents);
        }

        /// <summary>
        /// Stops at the first matching criterion. No criteria, or none that match, gives false.
        /// </summary>
        private bool HasSystemErrorGroupCriteria()
        {
            foreach (XPathNavigator criteria in PropertyNavigator.Select("Property[@ID='Columns']/SpreadSheetColumns/Property[@ID='Filter']//Criteria"))
            {
                string groupName = criteria.GetStringValueFromProperty("Data").RemoveIfStartsWith("[Undefined]", StringComparison.InvariantCultureIgnoreCase);
                if (groupName.Equals(_alarmServiceReader.SystemErrorGroupName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        private object GetAlarmGroupBinding()
        {
            // The descendant step picks up Criteria at any depth under the filter, including those
            // inside AndCriteria.
            var filterProperties = PropertyNavigator.Select("Property[@ID='Columns']/SpreadSheetColumns/Property[@ID='Filter']//Criteria");

            List<object> alarmBindingResultMemberList = new List<object>();
            foreach (XPathNavigator filterPropertyNavigator in filterProperties)
            {
                string groupName = filterPropertyNavigator.GetStringValueFromProperty("Data").RemoveIfStartsWith("[Undefined]", StringComparison.InvariantCultureIgnoreCase);

                // When the group is disabled, a matching name is not skipped here and is looked up
                // below like any other name.
                if (_alarmServiceReader.IsSystemErrorGroupEnabled && groupName.Equals(_alarmServiceReader.SystemErrorGroupName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // These checks are case-sensitive: a name ending in .NONE. or exactly equal to
                // Return produces no member.
                if (groupName.EndsWith(".NONE.") || groupName.Equals("Return"))
                {
                    continue;
                }

                // The id is sought by name first, then against the system error group, then
                // against the operation log group. Each step runs only when the previous one found
                // nothing, and the last two compare names ignoring case.
                int? groupId = Utility.DomainLayer.ProjectService.TargetService.AlarmService.FindGroupByName(groupName)?.GroupId;

                if (!groupId.HasValue)
                {
                    if (string.Equals(Utility.DomainLayer.ProjectService.TargetService.AlarmService.SystemErrorGroup?.GroupName, groupName, StringComparison.OrdinalIgnoreCase))
                    {
                        groupId = Utility.DomainLayer.ProjectService.TargetService.AlarmService.SystemErrorGroup?.GroupId;
                    }
                }

                if (!groupId.HasValue)
                {
                    if (string.Equals(Utility.DomainLayer.ProjectService.TargetService.AlarmService.OperationLogGroup?.GroupName, groupName, StringComparison.OrdinalIgnoreCase))
                    {
                        groupId = Utility.DomainLayer.ProjectService.TargetService.AlarmService.OperationLogGroup?.GroupId;
                    }
                }

                // An unresolved name still produces a member, with id -1. For example, Data text
                // naming no known group yields that name paired with -1.
                if (!groupId.HasValue)
                {
                    groupId = -1;
                }

                Dictionary<string, object> alarmBindingResultMember = new Dictionary<string, object>
                {
                    {SchemeNames.PropertyNameString, groupName },
                    {SchemeNames.PropertyExpressionString, groupId.Value }
                };
                alarmBindingResultMemberList.Add(alarmBindingResultMember);
            }

            Dictionary<string, object> bindingSource = new Dictionary<string, object>();
            bindingSource.Add("Contents", alarmBindingResultMemberList);

            // Builds a one-way Alarm binding over AlarmGroupObjects with an empty fallback and no
            // converter. Contents keep the order of the criteria and may be empty.
            Dictionary<string, object> binding = new Dictionary<string, object>
            {
                [SchemeNames.TypeString] = "Binding",
                [SchemeNames.BindingTypeString] = "Alarm",
                [SchemeNames.SourceString] = bindingSource,
                [SchemeNames.FallbackValueString] = string.Empty,
                [SchemeNames.ModeString] = BindingMode.OneWay,
                [SchemeNames.ConverterString] = null,
                [SchemeNames.AlarmBindObjectTypeString] = "AlarmGroupObjects"
            };

            return binding;
        }
    }
}
