/*
 * Searches every text definition in every language text set and reports each one that contains the
 * searched text. Matching is a case-sensitive ordinal substring test on the Text value. Each match
 * becomes a reference item that names the Text property and carries the whole text as its value,
 * published through the stored event publisher.
 */
using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     Search reference source in defined direct texts in the language.
    /// </summary>
    public class DirectTextInLanguageSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IEventPublisher _eventHandler;
        private readonly ILanguageService _languageService;

        internal DirectTextInLanguageSourceFinder(ITargetService targetService, IEventPublisher eventHandler) : base(
            targetService)
        {
            _languageService = targetService.LanguageService;
            _eventHandler = eventHandler;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem,
            IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // Only non-binding search items carry the text to look for; other parameter types
            // return with no results.
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSource))
            {
                return;
            }

            // The inner loop only breaks on cancellation, so the search actually returns at this
            // check at the start of the next language text set.
            foreach (var languageText in _languageService.GetLanguageTexts())
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                foreach (var text in languageText.Texts)
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    // For example, a search for "Start" matches "Start motor" and "Restart" but
                    // not "start".
                    if (text.Text.Contains(nonbindingSource.NonbindingData))
                    {
                        // nameof ties the reported property name to ITextDefine.Text; when the
                        // factory returns null the text is skipped without an event.
                        var referenceItem =
                            NonReferenceItemFactory.GetReferenceItem(text, nameof(ITextDefine.Text), text.Text);
                        if (referenceItem != null)
                        {
                            RaiseSearchItemFound(referenceItem, _eventHandler);
                        }
                    }
                }
            }
        }
    }
}
