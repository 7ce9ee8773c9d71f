using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Alarm;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;

namespace Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder
{
    /// <summary>
    ///  Finds Alarm item in all screen content scope.
    /// </summary>
    internal sealed class AlarmInScreenContentSourceFinder : BaseScreenContentSourceFinder
    {
        private readonly IEventPublisher _eventPublisher;
        private readonly ITargetService _targetService;
        private IReadOnlyCollection<IScopeItem> _scopeItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmInScreenContentSourceFinder" /> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        /// <param name="eventPublisher">The event to NotifyObsevers</param>
        internal AlarmInScreenContentSourceFinder(ITargetService targetService, IEventPublisher eventPublisher)
            : base(targetService, eventPublisher)
        {
            _targetService = targetService;
            _eventPublisher = eventPublisher;
        }

        /// <summary>
        /// Finds alarm in Structure for a given Alarm.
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

            if (!(bindingServiceInternal.GetBindingImplementor("Alarm") is AlarmBindingImp alarmGroupBindingImplementor))
            {
                return;
            }

            // doPropertyMatch is set by the extraction and tells both searches whether the
            // property must match too.
            var alarmData = AlarmExpressionExtractionLogic.CreateBindingData(bindingSource, source, this._targetService, alarmGroupBindingImplementor, out bool doPropertyMatch);

            if (alarmData == null)
            {
                return;
            }

            // Each alarm binding is searched in loaded screens first, then in unloaded ones; the
            // loop itself has no cancellation check.
            foreach (var alarmBinding in alarmData)
            {
                this.FindAlarmBindingSourceInLoadedScreen(alarmBinding, source, alarmGroupBindingImplementor, doPropertyMatch, token);
                // The lambda captures the loop variable, which is safe because foreach gives each
                // pass its own copy and the search finishes before the next pass.
                this.FindBindingSourceInUnloadedScreen(arg => AlarmExpressionExtractionLogic.IsAlarmMatching(arg, alarmBinding, doPropertyMatch, false), this._scopeItems, token, "Source");
            }
        }

        /// <summary>
        /// Finds alarm in loaded screen for a given alarm.
        /// </summary>
        /// <param name="bindingSource">The AlarmData as dictionary.</param>
        /// <param name="source">The source for searching alarm.</param>
        /// <param name="alarmGroupBindingImplementor">AlarmBindingImp instance.</param>
        /// <param name="doPropertyMatch">True when the property needs to match while comparing.</param>
        /// <param name="token">System.Threading.CancellationToken instance.</param>
        private void FindAlarmBindingSourceInLoadedScreen(
            IDictionary<string, object> bindingSource,
            string source,
            AlarmBindingImp alarmGroupBindingImplementor,
            bool doPropertyMatch,
            CancellationToken token)
        {
            // Resolves the stored binding sources for this alarm; null means none exist on loaded
            // screens.
            var alarmBindingSource = AlarmExpressionExtractionLogic.ExtractBindingOutOfExpression(bindingSource, source, _targetService, alarmGroupBindingImplementor, doPropertyMatch);

            if (alarmBindingSource == null)
            {
                return;
            }

            foreach (var binding in alarmBindingSource)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // The property match is turned off here, so the earlier doPropertyMatch filter is
                // all that applies.
                this.FindReferenceItemWithScope(_scopeItems, null, binding, _eventPublisher, token, false);
            }
        }
    }
}
