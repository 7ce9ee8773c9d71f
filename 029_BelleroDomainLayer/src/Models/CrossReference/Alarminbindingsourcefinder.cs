/*
 * Finds where alarm bindings that match the searched source are used within the given scope items.
 * FindSource reads the value and source string from the parameter item and turns them into alarm
 * binding data through AlarmExpressionExtractionLogic, using the registered "Alarm" implementor.
 * For each element it extracts a binding-source collection and passes it to the inherited
 * FindReferenceItem, with no property and no property match. Screen scope, a missing alarm
 * implementor or null binding data ends the search before anything is looked up.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Alarm;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;
using System.Threading;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public class AlarmInBindingSourceFinder : BaseBindingSourceFinder
    {
        private readonly IBindingServiceInternal _bindingServiceInternal;
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;

        public AlarmInBindingSourceFinder(ITargetService targetService, IEventPublisher eventPublisher)
        {
            _targetService = targetService;
            // Resolved once here, and FindSource uses it without a null check, so the target
            // service's binding service must implement IBindingServiceInternal.
            _bindingServiceInternal = targetService.BindingService as IBindingServiceInternal;
            _eventPublisher = eventPublisher;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (HasScreenScope(scopeItems))
                return;

            var alarmValue = GetBindingSourceValue(sourceParameterItem, out string source);
            
            if (!(_bindingServiceInternal.GetBindingImplementor("Alarm") is AlarmBindingImp bindingImplementation))
                return;

            // hasNamingConvention is worked out once for the whole value and passed unchanged to
            // every per-element extraction below.
            var bindingValues = AlarmExpressionExtractionLogic.CreateBindingData(alarmValue, source,
                _targetService, bindingImplementation, out var hasNamingConvention);

            if (bindingValues == null)
                return;

            foreach (var alarmElement in bindingValues)
            {
                // Cancellation is checked between elements; a cancelled search returns quietly
                // instead of throwing.
                if (token.IsCancellationRequested)
                    return;

                var filteredBindingSource = AlarmExpressionExtractionLogic.ExtractBindingOutOfExpression(alarmElement, source,
                    _targetService, bindingImplementation, hasNamingConvention);

                // A null extraction skips this element and the search goes on with the rest.
                if (filteredBindingSource == null)
                    continue;

                FindReferenceItem(scopeItems, null, filteredBindingSource, _eventPublisher,token, false);
            }
        }
    }
}
