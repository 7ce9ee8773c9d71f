/*
 * Searches screen content for uses of language-table texts that match the search source.
 * FindSource gets a map of language table id to text from LanguageTextExpressionExtractionLogic.
 * For each entry it first scans the loaded LanguageTable binding store for that id. It then runs
 * the base class's unloaded-screen search with CheckBindingSourceMatch. That predicate sees only a
 * binding source, so _languageText carries the current id and text into it and is set between the
 * two searches.
 */
using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.LanguageTable;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;

namespace Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder
{
    /// <summary>
    /// Finds language text in all screen content scope.
    /// </summary>
    public class LanguageTextInScreenContentSourceFinder : BaseScreenContentSourceFinder
    {
        #region Public Members
        private readonly IEventPublisher _eventHandler;
        private readonly ITargetService _targetService;
        /// <summary>
        /// Id and text under search for the current loop pass; it holds the default pair (key 0,
        /// null text) until the first pass, and the last pair after a search.
        /// </summary>
        private KeyValuePair<int, string> _languageText;
        /// <summary>
        /// Scope of the current FindSource call, read by the loaded-screen helper.
        /// </summary>
        private IReadOnlyCollection<IScopeItem> _scopeItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTextInScreenContentSourceFinder"/> class.
        /// </summary>
        /// <param name="targetService">Service provider for target.</param>
        /// <param name="eventHandler">Event instance for NotifyObservers.</param>
        internal LanguageTextInScreenContentSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
            : base(targetService, eventHandler)
        {
                _targetService = targetService;
                _eventHandler = eventHandler;
        }
        #endregion

        #region IReferenceFinder Implementation

        /// <summary>
        /// Finds Language text in Structure for a given Language Text.
        /// </summary>
        /// <param name="sourceParameterItem">The search option.</param>
        /// <param name="scopeItems">Scope items for single objects and all screens scope.</param>
        /// <param name="token">System.Threading.CancellationToken instance.</param>
        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            var bindingSource = GetBindingSourceValue(sourceParameterItem, out string source);
            _scopeItems = scopeItems;
            IDictionary<int, string> matchingLanguageTable = LanguageTextExpressionExtractionLogic.GetLanguageTableMatchingPattern(source, bindingSource, _targetService);
            // Each entry gets one loaded and one unloaded search; this loop itself never checks
            // the token, so cancellation is only seen inside the helpers.
            foreach (var languageTables in matchingLanguageTable)
            {
                this.FindLanguageTableBindingSource(languageTables, token);
                this._languageText = languageTables;
                this.FindBindingSourceInUnloadedScreen(this.CheckBindingSourceMatch, scopeItems, token, "Source");
            }
        }

        /// <summary>
        /// True only for a LanguageTableBindingSource whose element name matches the current id and
        /// text pair.
        /// </summary>
        private bool CheckBindingSourceMatch(IBindingSource bindingSource)
        {
            return bindingSource is LanguageTableBindingSource && LanguageTextExpressionExtractionLogic.IsLanguageTableTextMatching(bindingSource.ElementName, this._languageText);
        }
        #endregion

        #region Helper

        /// <summary>
        /// Finds LanguageText in LanguageTable.
        /// </summary>
        /// <param name="languageTable">The language Table Id and Name.</param>
        /// <param name="token">System.Threading.CancellationToken instance.</param>
        private void FindLanguageTableBindingSource(KeyValuePair<int, string> languageTable, CancellationToken token)
        {
            if (!(this._targetService.BindingService is IBindingServiceInternal bindingServiceInternal))
            {
                return;
            }

            if (!(bindingServiceInternal.GetBindingImplementor("LanguageTable") is LanguageTableBindingImp languagTableBindingImp))
            {
                return;
            }

            // A key of -1 skips the store lookup for this entry, while FindSource still runs the
            // unloaded search for it.
            if (languageTable.Key == -1)
            {
                return;
            }

            var referenceKeyIdPair = new BindingSourceKeyValuePair
            {
                Id = languageTable.Key
            };
            // Rebuilds the stored collection with VariablePairCollectionComparer so that a key
            // holding just the table id is found by that comparer's equality rules.
            var storedLanguageTableSources = new Dictionary<BindingSourceKeyValuePair, Utilities.WeakCollection<IBindingSource>>(languagTableBindingImp.LanguageTableSourceCollection, new VariablePairCollectionComparer());
            if (!storedLanguageTableSources.TryGetValue(referenceKeyIdPair, out var bindingSourcesInDictionary))
            {
                return;
            }

            foreach (var bindingSource in bindingSourcesInDictionary)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Not every source stored under the id is a hit: each one must also match the
                // pair, and a match is checked against the scope with the text as property name
                // and property matching off.
                if (LanguageTextExpressionExtractionLogic.IsLanguageTextMatching(languageTable, bindingSource))
                {
                    this.FindReferenceItemWithScope(_scopeItems, languageTable.Value, bindingSource, this._eventHandler, token, false);
                }
            }
        }
        #endregion
    }
}
