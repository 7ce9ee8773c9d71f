/*
 * Resolves the property that a system-architecture cross-reference targets, which is always the
 * single Target object of the target service. The item type must be Sav, and the target's name
 * must equal the reference's TargetName. The target then becomes PropertyObject and its dotted
 * property path is resolved. A missing target or a different name calls RaiseNonReplaceRecord,
 * while other item types return null silently.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;
using System;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class TargetDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;

        public TargetDataReplaceExecutor(ITargetService targetService, IEventPublisher eventPublisher) : base(targetService, eventPublisher)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty( IReferenceItem referenceItem)
        {
            if ( referenceItem?.TargetItem?.ItemType == FeedbackItemType.Sav
                && referenceItem.TargetItem is SystemArchitectureFeedbackItem systemArchitectureFeedbackItem)
            {
                var target = _targetService.Target;
                // No ID is involved, so the name check alone decides whether the reference still
                // applies to the current target.
                if (target != null && target.Name.Equals(referenceItem.TargetName))
                {
                    PropertyObject = target;
                    return target?.Properties?.GetProperty(systemArchitectureFeedbackItem.PropertyName.Split('.'));
                }
                RaiseNonReplaceRecord(referenceItem);
                return null;

            }
            return null;
        }
    }
}
