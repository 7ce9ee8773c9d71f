/*
 * Resolves the property that a data-logging cross-reference targets, for two item kinds. A logging
 * group is found by its ID, and a logging record is found inside its group by group ID and then
 * record ID. In both cases the found object's name must equal the reference's TargetName
 * ordinally; it then becomes PropertyObject and its property is returned. A failed lookup or a
 * name mismatch calls RaiseNonReplaceRecord and returns null, while other item types return null
 * without that call.
 */
using static Bellero.SharedInterfaces.Extensions.PropertyCollectionExtensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;
using System;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class LoggingDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;

        public LoggingDataReplaceExecutor(ITargetService targetService, IEventPublisher eventPublisher) : base(targetService, eventPublisher)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty( IReferenceItem referenceItem)
        {
            if ( referenceItem?.TargetItem?.ItemType == FeedbackItemType.LoggingGroup
                        && referenceItem.TargetItem is LoggingGroupFeedbackItem loggingGroupFeedbackItem)
            {
                var loggingGroup = _targetService.DataLoggingService.FindLoggingGroupByID(loggingGroupFeedbackItem.LoggingGroupID);
                if (loggingGroup != null
                    && loggingGroup.Name.Equals(referenceItem.TargetName, StringComparison.Ordinal))
                {
                    PropertyObject = loggingGroup;
                    // Group property names are dotted paths split into segments, so
                    // "Storage.Interval" becomes ["Storage", "Interval"].
                    return loggingGroup.Properties?.GetProperty(loggingGroupFeedbackItem.PropertyName.Split('.'));
                }
                else
                {
                    RaiseNonReplaceRecord(referenceItem);
                    return null;
                }
            }

            if ( referenceItem?.TargetItem?.ItemType == FeedbackItemType.LoggingRecord
                        && referenceItem.TargetItem is LoggingRecordFeedbackItem loggingRecordFeedbackItem)
            {
                // The null-conditional chain turns a missing service, group or record into null,
                // so each of these cases reaches RaiseNonReplaceRecord.
                var loggingRecord = _targetService?.DataLoggingService?.FindLoggingGroupByID(loggingRecordFeedbackItem.LoggingGroupID)?.FindById(loggingRecordFeedbackItem.LoggingRecordID);
                if (loggingRecord != null
                    && loggingRecord.Name.Equals(referenceItem.TargetName, StringComparison.Ordinal))
                {
                    PropertyObject = loggingRecord;
                    // Unlike the group case, the record's PropertyName is passed whole and is not
                    // split on dots.
                    return loggingRecord.Properties?.GetProperty(loggingRecordFeedbackItem.PropertyName);
                }
                else
                {
                    RaiseNonReplaceRecord(referenceItem);
                    return null;
                }
            }

            return null;
        }
    }
}
