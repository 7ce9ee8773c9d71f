/*
 * Finds graphic objects on one screen or content whose SecurityLevel property satisfies a
 * comparison against a given level. FindSecurityLevelSource parses the operator and the level from
 * the search text, then resolves the element from TargetId and the item type. It walks the element
 * and all its descendants, raises a reference item for each matching property, and releases the
 * element with DisposeScreen. Subclasses only choose the item type, and TargetId must be set
 * before the call.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Target;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

using ScreenDesignItemType = Bellero.DomainLayer.Interface.ScreenDesignItemType;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.SecurityLevelSourceFinder
{
    public abstract class BaseSecurityLevelScreenContentSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IEventPublisher _eventHandler;
        private readonly IScreenService _screenService;

        internal BaseSecurityLevelScreenContentSourceFinder(ITargetService targetService, IEventPublisher eventHandler) : base(targetService)
        {
            _eventHandler = eventHandler;
            _screenService = targetService.ScreenService;
        }

        protected void FindSecurityLevelSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token, ScreenDesignItemType type)
        {
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSourceParameterItem)) return;

            // NonbindingData has the form operator?level; with level text "5", data[0] is the
            // operator text and securityLevel becomes 5. Text without '?' gives one part and
            // returns. Parts after the second are ignored, and a non-numeric level makes
            // Convert.ToInt32 throw a FormatException.
            var data = nonbindingSourceParameterItem.NonbindingData.Split('?');

            if (data.Length < 2) return;

            var securityOperator = data[0];
            var securityLevel = Convert.ToInt32(data[1], CultureInfo.InvariantCulture);

            // This is queried before GetElement so that DisposeScreen learns whether the element
            // was loaded before this search began.
            var isLoadedAny = _screenService.IsLoadedAny(TargetId, type);
            // If the element isn't an IScreen, the method returns here, before DisposeScreen is
            // reached.
            if (!(_screenService.GetElement(TargetId, type) is IScreen screen)) return;
            var graphicObjectModels = screen.DescendantsAndSelf().ToList();
            foreach (var graphicObjectModel in graphicObjectModels)
            {
                // This uses break rather than return, so a cancelled search still reaches
                // DisposeScreen; the inner break leads here on the next object.
                if (token.IsCancellationRequested) break;
                if (!(graphicObjectModel is AbstractGraphicObjectModel gm)) continue;
                var properties = new List<IProperty>();
                // SearchHelper fills the list from gm.Properties under the same token, and the
                // filter below checks each collected property by name.
                SearchHelper.PropertiesDescendantsAndSelf(gm.Properties, properties, token);
                foreach (var p in properties
                    .Where(x =>
                    {
                        // A property matches when its name equals TargetDefines.SecurityLevel, its
                        // value is an IntValue, and OperatorExtension.Operator accepts the
                        // operator text, the actual value and the requested level in that order,
                        // e.g. actual 7 against requested 5.
                        if (!x.Name.Equals(TargetDefines.SecurityLevel)) return false;
                        return x.Value is IntValue actualValue && OperatorExtension.Operator(securityOperator, actualValue.Value, securityLevel);
                    }))
                {
                    if (token.IsCancellationRequested) break;
                    // The reported value is the property's own level in invariant format; data[1]
                    // serves only when the value is no longer an IntValue.
                    var referenceItem = NonReferenceItemFactory.GetReferenceItem(gm, p.GetFullName(), (p.Value as IntValue)?.Value.ToString(CultureInfo.InvariantCulture)
                        ?? data[1]);
                    RaiseSearchItemFound(referenceItem, _eventHandler);
                }
            }

            DisposeScreen(screen, isLoadedAny);
        }
    }
}
