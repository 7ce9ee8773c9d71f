/*
 * Searches alarm groups and individual alarms for property values that contain the searched text,
 * and reports each match as a reference item. FindSource takes the "Alarm" scope entry from the
 * direct-text configuration and walks its property objects. "AlarmGroup" entries go to
 * FindSourceInAlarmGroup and "Alarm" entries go to FindSourceInAlarm, once per listed property
 * name. Both helpers read the alarm service captured at construction and publish matches through
 * the base class's RaiseSearchItemFound with the stored event publisher. The token is polled
 * between items, so a cancelled search stops early, but matches already raised stay published.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Extensions;
using IAlarm = Bellero.DomainLayer.Interface.Models.Alarm.IAlarm;
using IAlarmGroup = Bellero.DomainLayer.Interface.Models.Alarm.IAlarmGroup;
using IGraphicObject = Bellero.SharedInterfaces.Interfaces.IPropertyObject;
using IProperty = Bellero.SharedInterfaces.Interfaces.IProperty;
using IPropertyModel = Bellero.SharedInterfaces.Interfaces.IPropertyCollectionCore;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     Search referenced source which found in alarm DirectText
    /// </summary>
    public class DirectTextInAlarmSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IAlarmService _alarmService;
        private readonly IEventPublisher _eventHandler;

        /// <summary>
        /// Takes the alarm service from the target service once; every later search on this finder
        /// uses that same service.
        /// </summary>
        internal DirectTextInAlarmSourceFinder(ITargetService targetService, IEventPublisher eventHandler) : base(
            targetService)
        {
            _eventHandler = eventHandler;
            _alarmService = targetService.AlarmService;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem,
            IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // Only non-binding search items carry the text to look for; any other parameter type
            // ends the search with no results.
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSource))
            {
                return;
            }

            // Only the first entry whose scope type is "Alarm" is used; without one there is
            // nothing configured to search, so no items are raised.
            var alarmDirectText = DirectTextJsonData.DirectText.FirstOrDefault(x => x.ScopeType == "Alarm");
            if (alarmDirectText == null)
            {
                return;
            }

            foreach (var alarmDirectTextItem in alarmDirectText.PropertyObject)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Entries of any type other than "AlarmGroup" or "Alarm" match neither branch and
                // are ignored.
                if (alarmDirectTextItem.Type == "AlarmGroup")
                {
                    foreach (var property in alarmDirectTextItem.Properties)
                    {
                        if (token.IsCancellationRequested)
                        {
                            // Breaking here only leaves the property loop; the outer loop's token
                            // check then returns on its next pass.
                            break;
                        }

                        FindSourceInAlarmGroup(nonbindingSource, property.PropertyName, token);
                    }
                }
                else if (alarmDirectTextItem.Type == "Alarm")
                {
                    foreach (var property in alarmDirectTextItem.Properties)
                    {
                        FindSourceInAlarm(nonbindingSource, property.PropertyName, token);
                    }
                }
            }
        }

        /// <summary>
        /// Scans every alarm in every group and keeps alarms whose value for the named property,
        /// converted with ToString, contains the search text as a case-sensitive ordinal substring.
        /// For example, a search for "Pump" matches the value "Pump 1 fault" but not "pump 1
        /// fault".
        /// </summary>
        private void FindSourceInAlarm(
            NonbindingSourceParameterItem nonbindingSourceParameterItem, string property,
            CancellationToken token)
        {
            foreach (var alarmGroup in _alarmService.AlarmGroups)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                foreach (IAlarm alarm in alarmGroup.Alarms.Where(x => x.Properties[property].ToString()
                    .Contains(nonbindingSourceParameterItem.NonbindingData)))
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    // The whole property text, not only the searched part, is passed as the found
                    // value; when the factory returns null the match is skipped without an event.
                    var referenceItem = NonReferenceItemFactory.GetReferenceItem(
                        alarm, property, alarm.Properties[property].ToString());
                    if (referenceItem != null)
                    {
                        RaiseSearchItemFound(referenceItem, _eventHandler);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same matching as FindSourceInAlarm, applied to each group's own properties
        /// instead of its alarms, so a matching group yields one reference item per property name
        /// searched.
        /// </summary>
        private void FindSourceInAlarmGroup(NonbindingSourceParameterItem nonbindingSourceParameterItem,
            string property, CancellationToken token)
        {
            foreach (var alarmGroup in _alarmService.AlarmGroups.Where(x =>
                    x.Properties[property].ToString().Contains(nonbindingSourceParameterItem.NonbindingData)))
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var referenceItem = NonReferenceItemFactory.GetReferenceItem(alarmGroup,
                    property, alarmGroup.Properties[property].ToString());
                if (referenceItem != null)
                {
                    RaiseSearchItemFound(referenceItem, _eventHandler);
                }
            }
        }
    }
}
