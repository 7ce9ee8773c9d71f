/*
 * Reports data-logging groups whose export settings contain the searched text. FindSource takes
 * the Logging entry of the direct-text configuration held by the base class and calls
 * FindSourceInLogging for each property name listed there. FindSourceInLogging asks the logging
 * service for its groups and keeps the enabled ones whose matching export property contains the
 * text. CreateReferenceItemForLoggingGroup then turns each kept group into a reference item and
 * publishes it through the event publisher. Only NonbindingSourceParameterItem inputs are
 * searched, and scopeItems is not read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     DirectTextInLoggingSourceFinder, finds source in the logging.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.BaseNonbindingSourceFinder" />
    public class DirectTextInLoggingSourceFinder : BaseNonbindingSourceFinder
    {
        /// <summary>
        ///     The event handler
        /// </summary>
        private readonly IEventPublisher _eventHandler;

        /// <summary>
        /// Source of the logging groups; it is read from the target service once, in the
        /// constructor, and queried again for every configured property name.
        /// </summary>
        private readonly ILoggingService _loggingService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DirectTextInLoggingSourceFinder" /> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        /// <param name="eventHandler">The event handler.</param>
        internal DirectTextInLoggingSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
            : base(targetService)
        {
            this._loggingService = targetService.DataLoggingService;
            this._eventHandler = eventHandler;
        }

        /// <summary>
        ///     Finds the source.
        /// </summary>
        /// <param name="sourceParameterItem">The nonbinding parameter item.</param>
        /// <param name="scopeItems">The scope items.</param>
        /// <param name="token">The token.</param>
        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // Other parameter kinds yield no results; the pattern variable carries the search text
            // into every later step.
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingParameterItem))
            {
                return;
            }

            // Only the first entry whose ScopeType is exactly Logging is used; if the
            // configuration has none, nothing is searched.
            var loggingJsonData = this.DirectTextJsonData.DirectText.FirstOrDefault(x => x.ScopeType == "Logging");
            if (loggingJsonData == null)
            {
                return;
            }

            foreach (var loggingPropertyObjectData in loggingJsonData.PropertyObject)
            {
                // Cancellation is checked per property object and again per property; the inner
                // break hands control back here, where the next check ends the search.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                foreach (var loggingPropertyData in loggingPropertyObjectData.Properties)
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    this.FindSourceInLogging(loggingPropertyData.PropertyName, nonbindingParameterItem, token);
                }
            }
        }

        /// <summary>
        ///     Creates the reference item for logging group.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="matchedLogging">The matched logging.</param>
        /// <param name="token">The token.</param>
        private void CreateReferenceItemForLoggingGroup(string property, IEnumerable<ILoggingGroup> matchedLogging, CancellationToken token)
        {
            foreach (var loggingGroup in matchedLogging)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // The group's Properties are keyed with a semicolon after ExportData, while the
                // reference name uses a dot: for property X the value is read from ExportData;X
                // and the item is named ExportData.X. Groups for which the factory returns null
                // are not published.
                var referenceItem = this.NonReferenceItemFactory.GetReferenceItem(loggingGroup, "ExportData." + property, loggingGroup.Properties["ExportData;" + property].ToString());
                if (referenceItem != null)
                {
                    this.RaiseSearchItemFound(referenceItem, this._eventHandler);
                }
            }
        }

        /// <summary>
        ///     Finds the source in logging.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="nonbindingSourceParameterItem">The nonbinding source parameter item.</param>
        /// <param name="token">The token.</param>
        private void FindSourceInLogging(string property, NonbindingSourceParameterItem nonbindingSourceParameterItem, CancellationToken token)
        {
            // The Where runs lazily, so groups are filtered while
            // CreateReferenceItemForLoggingGroup enumerates them, between its cancellation checks.
            // A group counts only if its ExportData;Enabled value converts to true with invariant
            // culture (a null value counts as false) and the property's text holds the search text
            // by ordinal, case-sensitive comparison. A group is reported once for each configured
            // property name that matches.
            var matchedLoggingCollection = this._loggingService.GetLoggingGroups().Where(x => Convert.ToBoolean(x.Properties["ExportData;Enabled"], CultureInfo.InvariantCulture)
                                                                                              && x.Properties["ExportData;" + property].ToString().Contains(nonbindingSourceParameterItem.NonbindingData));

            this.CreateReferenceItemForLoggingGroup(property, matchedLoggingCollection, token);
        }
    }
}
