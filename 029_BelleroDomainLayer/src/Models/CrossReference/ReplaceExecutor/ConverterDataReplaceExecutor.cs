/*
 * Resolves the property that a converter cross-reference points to, so that a replace can act on
 * it. GetProperty accepts only converter feedback items. It finds the converter by ID, checks that
 * the converter still carries the name recorded in TargetName, stores it in PropertyObject and
 * resolves the dotted property path. A missing service, a missing converter or a different name
 * calls RaiseNonReplaceRecord instead.
 */
using static Bellero.SharedInterfaces.Extensions.PropertyCollectionExtensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;
using System;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class ConverterDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;

        public ConverterDataReplaceExecutor(ITargetService targetService, IEventPublisher eventPublisher) : base(targetService, eventPublisher)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty( IReferenceItem referenceItem)
        {
            // Other item types return null silently, without calling RaiseNonReplaceRecord.
            if ( referenceItem?.TargetItem?.ItemType == FeedbackItemType.Converter
                && referenceItem.TargetItem is ConverterFeedbackItem converterFeedbackItem)
            {
                var converter = _targetService.ConverterService?.QueryProvider.FindById(converterFeedbackItem.ConverterID);
                if (converter != null
                    && converter.Name.Equals(referenceItem.TargetName, StringComparison.Ordinal))
                {
                    PropertyObject = converter;
                    // PropertyName is a dotted path, so "Format.Scale" is passed as the array
                    // ["Format", "Scale"].
                    return converter.Properties?.GetProperty(converterFeedbackItem.PropertyName.Split('.'));
                }
                RaiseNonReplaceRecord(referenceItem);
                return null;
            }

            return null;
        }
    }
}
