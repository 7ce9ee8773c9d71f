using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Recipe;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;

namespace Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder
{
    /// <summary>
    /// Finds recipe item in all screen content scope.
    /// </summary>
    public class RecipeInScreenContentSourceFinder : BaseScreenContentSourceFinder
    {
        #region Public Members
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;
        private IReadOnlyCollection<IScopeItem> _scopeItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeInScreenContentSourceFinder"/> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        /// <param name="eventPublisher">The event to NotifyObsevers.</param>
        internal RecipeInScreenContentSourceFinder(ITargetService targetService, IEventPublisher eventPublisher)
            : base(targetService, eventPublisher)
        {
            _targetService = targetService;
            _eventPublisher = eventPublisher;
        }

        /// <summary>
        /// Finds recipe in Structure for a given Recipe.
        /// </summary>
        /// <param name="sourceParameterItem">The search option.</param>
        /// <param name="scopeItems">Scope items for single objects and all screens scope.</param>
        /// <param name="token">System.Threading.CancellationToken instance.</param>
        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            var bindingSource = GetBindingSourceValue(sourceParameterItem, out string source);
            _scopeItems = scopeItems;

            if (!(this._targetService.BindingService is IBindingServiceInternal bindingServiceInternal))
            {
                return;
            }

            if (!(bindingServiceInternal.GetBindingImplementor("Recipe") is RecipeBindingImp recipeBindingImplementor))
            {
                return;
            }

            var recipeData = RecipeExpressionExtractionLogic.CreateBindingData(bindingSource, source, this._targetService, recipeBindingImplementor, out bool doPropertyMatch);

            if (recipeData == null)
            {
                return;
            }

            foreach (var recipeBinding in recipeData)
            {
                // Unlike the alarm finder, this loop checks cancellation before each recipe
                // binding.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                this.FindRecipeBindingSourceInLoadedScreen(recipeBinding, recipeBindingImplementor, token, doPropertyMatch);
                // Both searches for a binding share the doPropertyMatch value set by
                // CreateBindingData.
                this.FindBindingSourceInUnloadedScreen(arg => RecipeExpressionExtractionLogic.IsRecipeMatching(arg, recipeBinding, doPropertyMatch), this._scopeItems, token, "Source");
            }
        }

        /// <summary>
        /// Finds recipe in loaded screen for a given recipe.
        /// </summary>
        /// <param name="bindingSource">The RecipeData as dictionary.</param>
        /// <param name="recipeBindingImplementor">RecipeBindingImp instance.</param>
        /// <param name="token">System.Threading.CancellationToken instance.</param>
        /// <param name="doPropertyMatch">True when property needs to be matched when comparing binding sources.</param>
        private void FindRecipeBindingSourceInLoadedScreen(
            IDictionary<string, object> bindingSource,
            RecipeBindingImp recipeBindingImplementor,
            CancellationToken token,
            bool doPropertyMatch)
        {
            // Keeps only stored recipe sources that fit the binding data; null means none.
            var result = RecipeExpressionExtractionLogic.GetVerifiedBindingSource(bindingSource, recipeBindingImplementor, doPropertyMatch);

            if (result == null)
            {
                return;
            }

            foreach (var binding in result)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // The property match is turned off because doPropertyMatch was already applied in
                // the verification above.
                this.FindReferenceItemWithScope(_scopeItems, null, binding, _eventPublisher, token, false);
            }
        }
        #endregion
    }
}
