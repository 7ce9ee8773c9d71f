/*
 * Looks up graphic-object bindings whose source matches a searched parameter and reports them as
 * cross-reference hits. FindSource reads the parameter's value and data type through the base
 * finder. It then takes the "GraphicObject" binding implementor from the binding service and lets
 * GraphicObjectExtractionLogic pick the matching binding sources. Those sources go to the base
 * FindReferenceItem together with the event publisher and cancellation token. A screen scope, a
 * missing implementor or no matching sources end the search with nothing published.
 */
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.GraphicObject;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.CrossReference
{
    using System.Collections.Generic;
    using System.Threading;
    using IEventPublisher = Bellero.DomainLayer.Interface.IEventPublisher;
    using ITargetService = Bellero.DomainLayer.Interface.Services.ITargetService;

    internal class GraphicalObjectInBindingSourceFinder : BaseBindingSourceFinder
    {
        #region Fields

        private readonly IBindingServiceInternal _bindingServiceInternal;
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;
        #endregion Fields

        #region Constructor

        public GraphicalObjectInBindingSourceFinder(ITargetService targetService, IEventPublisher eventPublisher)
        {
            this._targetService = targetService;
            // The internal binding service is resolved once here and reused by every FindSource
            // call, because only the internal interface exposes GetBindingImplementor.
            this._bindingServiceInternal = this._targetService.BindingService as IBindingServiceInternal;
            this._eventPublisher = eventPublisher;
        }

        #endregion Constructor

        #region Public Functions

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (this.HasScreenScope(scopeItems)) return;

            string outDataType;
            var sourceValue = this.GetBindingSourceValue(sourceParameterItem, out outDataType);

            var bindingImplementation = this._bindingServiceInternal.GetBindingImplementor("GraphicObject") as GraphicObjectBindingImp;
            if (bindingImplementation == null) return;

            var bindingSources = GraphicObjectExtractionLogic.GetBindingSource(sourceValue, outDataType, this._targetService, bindingImplementation);
            if (bindingSources == null) return;

            // Null goes where the language-text finder passes the matched text, so these sources
            // are reported without a text value.
            this.FindReferenceItem(scopeItems, null, bindingSources, this._eventPublisher, token);
        }

        #endregion Public Functions
    }
}
