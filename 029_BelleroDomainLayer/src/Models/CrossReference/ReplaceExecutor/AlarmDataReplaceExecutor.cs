/*
 * Finds the property that an alarm-related cross-reference item points to, for the base executor's
 * replace, prepare and undo flow. Alarm-group targets are looked up by group ID and must still
 * carry the recorded target name. Single alarms are looked up by alarm ID. Operation-log targets
 * resolve against the alarm service's one operation-log group. Each successful lookup stores the
 * owning object in PropertyObject before returning the property.
 */
using static Bellero.SharedInterfaces.Extensions.PropertyCollectionExtensions;
using System;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class AlarmDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;

        public AlarmDataReplaceExecutor(ITargetService targetService, IEventPublisher eventHandler)
            : base(targetService, eventHandler)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty(IReferenceItem referenceItem)
        {
            if (referenceItem?.TargetItem?.ItemType == FeedbackItemType.Alarm)
            {
                if (!(referenceItem.TargetItem is AlarmFeedbackItem alarmFeedbackItem))
                {
                    return null;
                }

                // Group references are checked against the current group name, so a renamed group
                // is reported through RaiseNonReplaceRecord instead of being edited.
                if (alarmFeedbackItem.AlarmType == "AlarmGroup")
                {
                    var child = _targetService.AlarmService?.FindGroupById(alarmFeedbackItem.AlarmGroupID);
                    if (child != null && child.Name.Equals(referenceItem.TargetName, StringComparison.Ordinal))
                    {
                        PropertyObject = child;
                        return child.Properties?.GetProperty(alarmFeedbackItem.PropertyName);
                    }

                    RaiseNonReplaceRecord(referenceItem);
                    return null;
                }
                else
                {
                    // An alarm ID of zero yields no property and, unlike the group branch, raises
                    // no non-replace record.
                    if (alarmFeedbackItem.AlarmID == 0)
                    {
                        return null;
                    }

                    var child = _targetService.AlarmService?.FindById(alarmFeedbackItem.AlarmID);
                    PropertyObject = child;
                    return child?.Properties?.GetProperty(alarmFeedbackItem.PropertyName);
                }
            }

            if (referenceItem?.TargetItem?.ItemType == FeedbackItemType.OperationLog)
            {
                if (!(referenceItem.TargetItem is OperationLogFeedbackItem operationLogFeedbackItem))
                {
                    return null;
                }

                var child = _targetService?.AlarmService?.OperationLogGroup;
                PropertyObject = child;
                // The dotted property name is passed as its segments, so "A.B" becomes ["A", "B"].
                return child?.Properties?.GetProperty(operationLogFeedbackItem.PropertyName.Split('.'));
            }

            return null;
        }
    }
}
