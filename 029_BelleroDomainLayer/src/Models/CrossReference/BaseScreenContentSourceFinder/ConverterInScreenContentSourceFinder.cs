/*
 * Searches screen content for places that use a value converter named by the search source.
 * FindSource reads the source string, asks ConverterExpressionExtractionLogic for the converter
 * ids it yields, and handles each id in two passes. The first pass scans the converter binding
 * sources stored for loaded screens. The second passes CheckBindingSourceMatch to the base class's
 * unloaded-screen search. The predicate takes only a binding source, so the id under search is
 * carried in _converterId, which must be set before the unloaded search runs.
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
using Bellero.DomainLayer.Models.Binding.Converter;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder
{
    /// <summary>
    /// This class Finds value converter in all screen content scope.
    /// </summary>
    internal sealed class ConverterInScreenContentSourceFinder : BaseScreenContentSourceFinder
    {
        #region Public Members
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;
        /// <summary>
        /// Id under search for the current loop pass, read only by CheckBindingSourceMatch; between
        /// calls it keeps the last id of the previous search.
        /// </summary>
        private int _converterId;
        /// <summary>
        /// Scope of the current FindSource call, kept so the loaded-screen helper can reach it
        /// without a parameter.
        /// </summary>
        private IReadOnlyCollection<IScopeItem> _scopeItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterInScreenContentSourceFinder"/> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        /// <param name="eventPublisher">The event to NotifyObsevers.</param>
        internal ConverterInScreenContentSourceFinder(ITargetService targetService, IEventPublisher eventPublisher)
            : base(targetService, eventPublisher)
        {
            _targetService = targetService;
            _eventPublisher = eventPublisher;
        }
        #endregion

        #region IReferenceFinder Implementation

        /// <summary>
        /// Finds converter in Structure for a given Converter.
        /// </summary>
        /// <param name="sourceParameterItem">The search option.</param>
        /// <param name="scopeItems">Scope itms for single object and all screen scopes.</param>
        /// <param name="token">System.Threading.CancellationToken instance.</param>
        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // The returned dictionary is discarded and only the source string is used; when the
            // parameter item is not a BindingSourceParameterItem, source is null and is passed on
            // as such.
            this.GetBindingSourceValue(sourceParameterItem, out string source);
            _scopeItems = scopeItems;
            IList<int> converterIdList = ConverterExpressionExtractionLogic.CreateBindingData(source, this._targetService);

            // Each id is searched on its own, so a source yielding two ids reports matches for
            // both; cancellation is checked once per id here and again inside the helper's loop.
            foreach (var converterId in converterIdList)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                this.FindConverterBindingSourceInLoadedScreen(converterId, token);
                // Set only after the loaded search and right before the unloaded search, because
                // CheckBindingSourceMatch compares against this field.
                this._converterId = converterId;
                this.FindBindingSourceInUnloadedScreen(this.CheckBindingSourceMatch, scopeItems, token, "Converter");
            }
        }

        /// <summary>
        /// Matches only an IConverterBindingSource whose SourceValue has an "Expression" entry
        /// equal to the current id; with _converterId 5, a source with Expression 5 matches, while
        /// one with 7 or with no entry does not.
        /// </summary>
        private bool CheckBindingSourceMatch(IBindingSource bindingSource)
        {
            var converterBindingSource = bindingSource as IConverterBindingSource;
            return converterBindingSource != null && converterBindingSource.SourceValue != null &&
                              converterBindingSource.SourceValue.TryGetValue("Expression", out int expressionId) 
                              && expressionId == this._converterId;
        }

        #endregion

        #region Helper
        /// <summary>
        /// Finds Converter in CConverterBindingImp.
        /// </summary>
        /// <param name="converterId">The Converter Id.</param>
        /// <param name="token">System.Threading.CancellationToken instance.</param>
        private void FindConverterBindingSourceInLoadedScreen(int converterId, CancellationToken token)
        {
            // Without the internal binding service or a ConverterBindingImp, the loaded search
            // ends without publishing anything; the unloaded search in FindSource still runs.
            if (!(this._targetService.BindingService is IBindingServiceInternal bindingServiceInternal))
            {
                return;
            }

            if (!(bindingServiceInternal.ConverterBindingImplementor is ConverterBindingImp converterBindingImp))
            {
                return;
            }

            // The lookup key carries only the id.
            var referenceKeyIdPair = new BindingSourceKeyValuePair
            {
                Id = converterId
            };
            // Rebuilds the stored collection with VariablePairCollectionComparer so that a key
            // holding just the id is found by that comparer's equality rules.
            var storedConverterObjectSources = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(converterBindingImp.ConverterObjectSourceCollection, new VariablePairCollectionComparer());
            if (!storedConverterObjectSources.TryGetValue(referenceKeyIdPair, out var bindingSourcesInDictionary))
            {
                return;
            }

            foreach (var bindingSource in bindingSourcesInDictionary)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Each stored binding source is checked against the scope separately, with
                // property matching on and an empty property name.
                this.FindReferenceItemWithScope(_scopeItems, string.Empty, bindingSource, this._eventPublisher, token, true);
            }
        }
        #endregion
    }
}
