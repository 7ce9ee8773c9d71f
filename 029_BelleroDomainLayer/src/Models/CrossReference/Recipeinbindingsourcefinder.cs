/*
 * Finds uses of recipe bindings that match the searched source within the scope items. FindSource
 * turns the parameter's value and source into recipe binding data through
 * RecipeExpressionExtractionLogic, using the registered "Recipe" implementor. It verifies each
 * element into a binding-source collection and hands the non-null ones to the inherited
 * FindReferenceItem without property matching. Screen scope or a missing implementor stops it
 * before any lookup.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Recipe;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;
using System.Threading;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public sealed class RecipeInBindingSourceFinder : BaseBindingSourceFinder
    {
        private readonly IBindingServiceInternal _bindingServiceInternal;
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;

        public RecipeInBindingSourceFinder(ITargetService targetService, IEventPublisher eventPublisher)
        {
            _targetService = targetService;
            _bindingServiceInternal = targetService.BindingService as IBindingServiceInternal;
            _eventPublisher = eventPublisher;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (HasScreenScope(scopeItems))
                return;

            var recipeValue = GetBindingSourceValue(sourceParameterItem, out string source);

            if (!(_bindingServiceInternal.GetBindingImplementor("Recipe") is RecipeBindingImp bindingImplementation))
                return;

            // The single out flag covers both array and naming-convention state and is reused for
            // every element's verification.
            var bindingValues = RecipeExpressionExtractionLogic.CreateBindingData(recipeValue, source,
                _targetService,  bindingImplementation, out bool hasArrayAndHasNamingConvention);

            foreach (var recipeElement in bindingValues)
            {
                // Checked per element; cancellation returns without error and keeps whatever was
                // reported for earlier elements.
                if (token.IsCancellationRequested) return;

                var filteredBindingSource = RecipeExpressionExtractionLogic.GetVerifiedBindingSource
                    (recipeElement, bindingImplementation, hasArrayAndHasNamingConvention);

                // Elements that fail verification are skipped; the loop goes on with the rest.
                if (filteredBindingSource == null)
                    continue;

                FindReferenceItem(scopeItems, null, filteredBindingSource, _eventPublisher,token, false);
            }
        }
    }
}
