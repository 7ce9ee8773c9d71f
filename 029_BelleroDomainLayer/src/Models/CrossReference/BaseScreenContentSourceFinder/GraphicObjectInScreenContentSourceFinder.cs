/*
 * Searches screen content for bindings to a graphic object given by the search source. FindSource
 * gets the GraphicObject binding implementor from the internal binding service and asks
 * GraphicObjectExtractionLogic for the stored bindings that match the source. Each of these is
 * checked against the scope. It then derives a key and a property list from the source expression
 * and gives a matching predicate to the base class's unloaded-screen search. If the binding
 * service or the implementor is missing, or no binding list comes back, neither search runs.
 */
using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.GraphicObject;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;

namespace Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder
{
    /// <summary>
    /// Finds graphic object in all screen content scope.
    /// </summary>
    internal class GraphicObjectInScreenContentSourceFinder : BaseScreenContentSourceFinder
    {
        #region Public Members
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;
        /// <summary>
        /// Scope of the current FindSource call, passed to both searches.
        /// </summary>
        private IReadOnlyCollection<IScopeItem> _scopeItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicObjectInScreenContentSourceFinder"/> class
        /// </summary>
        /// <param name="targetService">Service provider for target.</param>
        /// <param name="eventHandler">Event instance for NotifyObservers</param>
        internal GraphicObjectInScreenContentSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
            : base(targetService, eventHandler)
        {
            _targetService = targetService;
            _eventPublisher = eventHandler;
        }

        #endregion

        #region IReferenceFinder Implementation
        /// <summary>
        /// Finds graphic objects in content for given graphic object. 
        /// </summary>
        /// <param name="sourceParameterItem">The search option</param>
        /// <param name="scopeItems">Scope items for single objects and all screens scope</param>
        /// <param name="token">The cancellation token</param>
        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            var bindingSource = GetBindingSourceValue(sourceParameterItem, out string source);
            _scopeItems = scopeItems;

            if (!(_targetService.BindingService is IBindingServiceInternal bindingServiceInternal))
            {
                return;
            }

            if (!(bindingServiceInternal.GetBindingImplementor("GraphicObject") is GraphicObjectBindingImp graphicsBindingImplementor))
            {
                return;
            }

            var bindingList = GraphicObjectExtractionLogic.GetBindingFromStore(bindingSource, source, _targetService, graphicsBindingImplementor);

            if (bindingList == null)
            {
                return;
            }

            foreach (var binding in bindingList)
            {
                // A binding whose element name still contains "[undefined]" is synchronized before
                // it is matched against the scope. A null binding, or one without a source value
                // or element name, skips this step but is still passed on.
                if (binding?.SourceValue != null)
                {
                    if (binding.ElementName != null)
                    {
                        if (binding.ElementName.Contains("[undefined]"))
                        {
                            binding.Synchronize();
                        }
                    }
                }

                // No property name and no property match; this loop has no cancellation check of
                // its own, but the called method checks the token for each scope item.
                this.FindReferenceItemWithScope(_scopeItems, null, binding, _eventPublisher, token, false);
            }

            // The key and properties come from the raw source string, so the unloaded search runs
            // once per call rather than once per loaded binding.
            string key = GraphicObjectExtractionLogic.GetKeyAndPropertiesFromExpression(source, out IList<string> properties);

            this.FindBindingSourceInUnloadedScreen(arg => GraphicObjectExtractionLogic.IsGraphicalObjectMatching(arg, key, properties), _scopeItems, token, "Source");
        }
        #endregion
    }
}
