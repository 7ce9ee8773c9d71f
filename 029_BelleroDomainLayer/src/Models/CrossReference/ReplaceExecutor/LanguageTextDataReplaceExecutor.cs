/*
 * Replaces language texts directly instead of through an IProperty, so GetProperty always returns
 * null and InvokeReplace is overridden to work on the text definition. Only non-binding
 * replacement sources are handled. Prepare mode checks that the text still equals the old source
 * path, replace writes the new NonbindingData, and undo writes the old path back. Texts are found
 * by text ID and region ID, and the region's name must still equal the recorded target name.
 */
using System;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class LanguageTextDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;

        public LanguageTextDataReplaceExecutor(ITargetService targetService, IEventPublisher eventPublisher)
            : base(targetService, eventPublisher)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty(IReferenceItem referenceItem)
        {
            return null;
        }

        protected override void InvokeReplace(SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem, Action<IProperty, SourceParameterItem, IReferenceItem> replaceAction, bool isPrepareReplace, bool isUndo)
        {
            Replacer.BindingExpression = referenceItem.SourceItem.SourceFullPath;

            // Any other kind of replacement source leaves the text untouched and raises no record.
            if (!(toBeReplacedWith is NonbindingSourceParameterItem nonbindingSourceParameterItem))
            {
                return;
            }

            var textDefine = GetLanguageText(referenceItem);
            if (textDefine == null)
            {
                return;
            }

            if (isPrepareReplace)
            {
                if (!textDefine.Text.Equals(Replacer.BindingExpression, StringComparison.Ordinal))
                {
                    RaiseNonReplaceRecord(referenceItem);
                }

                return;
            }

            // Undo writes back BindingExpression, which was just set from the item's source path.
            textDefine.Text = isUndo ? Replacer.BindingExpression : nonbindingSourceParameterItem.NonbindingData;
        }

        private ITextDefine GetLanguageText(IReferenceItem referenceItem)
        {
            if (referenceItem?.TargetItem?.ItemType == FeedbackItemType.LanguageText)
            {
                if (!(referenceItem.TargetItem is LanguageTextFeedbackItem languageTextFeedbackItem))
                {
                    return null;
                }

                var languageTexts = _targetService.LanguageService.GetLanguageText(languageTextFeedbackItem.TextID);
                // The region is looked up by ID only to get its name for the target-name check
                // below.
                var regionName = _targetService.LanguageService?.GetLanguageRegions()?.FirstOrDefault(language => language.ID == languageTextFeedbackItem.RegionID)?.Name;

                if (languageTexts != null && regionName != null && regionName.Equals(referenceItem.TargetName, StringComparison.Ordinal))
                {
                    // The result may still be null if the text has no entry for the region, in
                    // which case the item is skipped without a record.
                    return languageTexts.Texts.FirstOrDefault(x => x.RegionId == languageTextFeedbackItem.RegionID);
                }

                RaiseNonReplaceRecord(referenceItem);
                return null;
            }

            return null;
        }
    }
}
