/*
 * Reports the target's own SecurityLevel properties that satisfy a comparison, but only when a
 * matching SecuritySetting flag is on. FindSource parses the operator and level from the search
 * text and flattens the target's property tree. It then checks the flag and raises one reference
 * item per matching SecurityLevel property, each pointing at the target itself.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Target;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.SecurityLevelSourceFinder
{
    public class SecurityLevelInTargetSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IEventPublisher _eventHandler;
        private readonly ITargetService _targetService;

        internal SecurityLevelInTargetSourceFinder(ITargetService targetService, IEventPublisher eventHandler) : base(targetService)
        {
            _eventHandler = eventHandler;
            _targetService = targetService;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSourceParameterItem)) return;

            // The format is operator?level, as in the screen finders; fewer than two parts
            // returns, and a non-numeric level throws a FormatException.
            var data = nonbindingSourceParameterItem.NonbindingData.Split('?');

            if (data.Length < 2) return;

            var securityOperator = data[0];
            var securityLevel = Convert.ToInt32(data[1], CultureInfo.InvariantCulture);
            var flattenProperties = new List<IProperty>();
            SearchHelper.PropertiesDescendantsAndSelf(_targetService.Target.Properties, flattenProperties, token);
            // Counts the SecuritySetting properties that share a parent with the first
            // SecurityLevel property found and hold a BoolValue that is true. The first-match
            // lookup runs again for each SecuritySetting candidate.
            var count = flattenProperties.Count(x =>
            {
                if (!x.Name.Equals("SecuritySetting")) return false;
                return x.Parent.Equals(flattenProperties.FirstOrDefault(y =>
                {
                    return y.Name.Equals(TargetDefines.SecurityLevel);
                })?.Parent) && x.Value is BoolValue actualValue && actualValue.Value;
            });

            // If no setting is enabled, the search ends without reporting anything.
            if (count <= 0) return;

            foreach (var p in flattenProperties
                .Where(x =>
                {
                    if (!x.Name.Equals(TargetDefines.SecurityLevel)) return false;
                    // The comparison order matches the other finders: operator text, actual value,
                    // then requested level, e.g. actual 3 against requested 5.
                    return x.Value is IntValue actualValue && OperatorExtension.Operator(securityOperator, actualValue.Value, securityLevel);
                }))
            {
                if (token.IsCancellationRequested) return;
                // Items point at the target object. The shown value is the property's level in
                // invariant format, with data[1] as the fallback.
                var referenceItem = NonReferenceItemFactory.GetReferenceItem(_targetService.Target, p.GetFullName(), (p.Value as IntValue)?.Value.ToString(CultureInfo.InvariantCulture)
                    ?? data[1]);
                RaiseSearchItemFound(referenceItem, _eventHandler);
            }
        }
    }
}
