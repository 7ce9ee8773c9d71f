/*
 * Resolves the property a user-group cross-reference item points to, for the base executor's
 * replace flow. The group is found by GroupId and is accepted only while its name still equals the
 * item's recorded target name. The group then becomes PropertyObject, and its named property is
 * returned.
 */
using static Bellero.SharedInterfaces.Extensions.PropertyCollectionExtensions;
using System;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class UserGroupDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;

        public UserGroupDataReplaceExecutor(ITargetService targetService, IEventPublisher eventPublisher)
            : base(targetService, eventPublisher)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty(IReferenceItem referenceItem)
        {
            if (referenceItem?.TargetItem?.ItemType == FeedbackItemType.UserGroup)
            {
                if (!(referenceItem.TargetItem is UserGroupFeedbackItem userGroupFeedbackItem))
                {
                    return null;
                }

                var child = _targetService.UserManagementService.FindUserGroupById(userGroupFeedbackItem.GroupId);
                // string.Equals here is ordinal and case-sensitive; a missing group or changed
                // name is reported through RaiseNonReplaceRecord, which publishes only in prepare
                // mode.
                if (child != null && child.Name.Equals(referenceItem.TargetName))
                {
                    PropertyObject = child;
                    return child.Properties?.GetProperty(userGroupFeedbackItem.PropertyName);
                }

                RaiseNonReplaceRecord(referenceItem);
                return null;
            }

            return null;
        }
    }
}
