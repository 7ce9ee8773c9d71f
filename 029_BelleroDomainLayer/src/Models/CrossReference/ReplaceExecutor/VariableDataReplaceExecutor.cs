/*
 * Resolves the property that a variable cross-reference targets. The variable is found by
 * VariableID, and its FullName, not its short name, must equal the reference's TargetName before
 * it becomes PropertyObject. A missing variable service, a missing variable or a different full
 * name calls RaiseNonReplaceRecord, and other item types return null silently.
 */
using static Bellero.SharedInterfaces.Extensions.PropertyCollectionExtensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;
using System;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class VariableDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;

        public VariableDataReplaceExecutor(ITargetService targetService, IEventPublisher eventPublisher) : base(targetService, eventPublisher)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty( IReferenceItem referenceItem)
        {
            if ( referenceItem?.TargetItem?.ItemType == FeedbackItemType.Variable
                        && referenceItem.TargetItem is VariableFeedbackItem vfi)
            {
                var v = _targetService.VariableService?.QueryProvider.FindById(vfi.VariableID);
                if (v != null
                    && v.FullName.Equals(referenceItem.TargetName))
                {
                    PropertyObject = v;
                    // PropertyName is passed as one string and is not split into a dotted path,
                    // unlike in the converter and screen executors.
                    return v.Properties?.GetProperty(vfi.PropertyName);
                }
                RaiseNonReplaceRecord(referenceItem);
                return null;
            }

            return null;
        }
    }
}
