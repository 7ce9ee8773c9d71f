/*
 * Finds uses of converter bindings whose source matches the searched parameter. FindSource keeps
 * only the source string and discards the returned value. It asks
 * ConverterExpressionExtractionLogic for converter ids, and for each id looks up the weak
 * collection of binding sources held by the converter implementor. Those sources go to the
 * inherited FindReferenceItem without a property filter. Screen scope or a missing converter
 * implementor ends the search early.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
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
using System.Threading;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public sealed class ConverterInBindingSourceFinder : BaseBindingSourceFinder
    {
        private readonly IBindingServiceInternal _bindingServiceInternal;
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;

        public ConverterInBindingSourceFinder(ITargetService targetService, IEventPublisher eventPublisher)
        {
            _targetService = targetService;
            // FindSource dereferences this without a check, so the binding service must implement
            // IBindingServiceInternal.
            _bindingServiceInternal = targetService.BindingService as IBindingServiceInternal;
            _eventPublisher = eventPublisher;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (HasScreenScope(scopeItems))
                return;

            GetBindingSourceValue(sourceParameterItem, out string source);

            if (!(_bindingServiceInternal.ConverterBindingImplementor is ConverterBindingImp converterBindingImplementation))
                return;

            // The results are converter ids, each handed to FindVariableBindingSource in turn.
            var bindingValues = ConverterExpressionExtractionLogic.CreateBindingData(source, this._targetService);

            foreach (var bindingValue in bindingValues)
            {
                if (token.IsCancellationRequested)
                    return;

                FindVariableBindingSource(scopeItems, bindingValue, converterBindingImplementation, token);
            }
        }

        /// <summary>
        /// An id with no entry in ConverterObjectSourceCollection is silently skipped and the loop
        /// moves on.
        /// </summary>
        private void FindVariableBindingSource(IReadOnlyCollection<IScopeItem> scopeItems, int converterId, ConverterBindingImp converterBindingImp, CancellationToken token)
        {
            // Only Id is set on the lookup key.
            var variablePair = new BindingSourceKeyValuePair { Id = converterId };
                // The implementor's collection is copied into a new dictionary that uses
                // VariablePairCollectionComparer, so the lookup below follows that comparer rather
                // than default equality; the copy is rebuilt on every call.
                var bindingSources = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>
                    (converterBindingImp.ConverterObjectSourceCollection,
                        new VariablePairCollectionComparer());

                if (!bindingSources.TryGetValue(variablePair, out var bindingSource))
                    return;

                    // SearchHelper.ConvertToList turns the weak collection into the collection
                    // FindReferenceItem takes, and false means no property check applies.
                    FindReferenceItem(scopeItems, null, SearchHelper.ConvertToList(bindingSource), _eventPublisher, token, false);
        }
    }
}
