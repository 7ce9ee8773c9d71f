/*
 * Searches one screen content, chosen by TargetId, for graphic objects whose configured string
 * properties contain the searched text. Under the shared search lock, FindSource records whether
 * the content was already loaded and fetches it as a Screen. It flattens the screen with its
 * descendants and, for each entry of the "Screen" scope in the direct-text configuration, checks
 * the objects of the matching type. FindSourceInContentId flattens each object's nested properties
 * and raises one reference item per matching string property. After the scan the screen goes to
 * DisposeScreen together with the flag read before fetching.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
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
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Extensions;
using IAlarmGroup = Bellero.DomainLayer.Interface.Models.Alarm.IAlarmGroup;
using IGraphicObject = Bellero.SharedInterfaces.Interfaces.IPropertyObject;
using IProperty = Bellero.SharedInterfaces.Interfaces.IProperty;
using IPropertyCollection = Bellero.SharedInterfaces.Interfaces.IPropertyCollection;
using IPropertyModel = Bellero.SharedInterfaces.Interfaces.IPropertyCollectionCore;
using IPropertyObject = Bellero.SharedInterfaces.Interfaces.IPropertyObject;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     Search referenced source which found in specific screen contents.
    /// </summary>
    public class DirectTextInContentIdSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IEventPublisher _eventHandler;
        private readonly IScreenService _screenService;

        internal DirectTextInContentIdSourceFinder(ITargetService targetService, IEventPublisher eventHandler) : base(
            targetService)
        {
            _screenService = targetService.ScreenService;
            _eventHandler = eventHandler;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem,
            IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSource))
            {
                return;
            }

            // The lock is the shared SearchHelper object, so this whole load, scan and dispose
            // sequence is serialized with any other code that takes the same lock.
            lock (SearchHelper.LockObject)
            {
                // Read before GetElement so that the flag passed to DisposeScreen reflects the
                // load state from before this search fetched the content.
                var wasLoaded = _screenService.IsLoadedAny(TargetId, ScreenDesignItemType.Content);
                var screenDirectText =
                    DirectTextJsonData.DirectText.FirstOrDefault(x => x.ScopeType == "Screen");
                if (screenDirectText == null)
                {
                    return;
                }

                // A content element that is not a Screen cannot be walked, so the search ends with
                // no results.
                if (!(
                    _screenService.GetElement(TargetId, ScreenDesignItemType.Content) is Screen
                        currentScreen))
                {
                    return;
                }

                // Materialized once because it is filtered again for every configured type; the
                // list includes the screen itself.
                var graphicObjects = currentScreen.DescendantsAndSelf().ToList();

                foreach (var screenDirectTextItem in screenDirectText.PropertyObject)
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    // Objects are matched by exact type name, so each object is checked only for
                    // the property names configured for its type.
                    foreach (var graphicObject in graphicObjects.Where(x =>
                        x.Type == screenDirectTextItem.Type))
                    {
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }

                        FindSourceInContentId(token, graphicObject, screenDirectTextItem,
                            nonbindingSource);
                    }
                }

                DisposeScreen(currentScreen, wasLoaded);
            }
        }

        private void FindSourceInContentId(CancellationToken token,
            IGraphicObject graphicObject, PropertyObject screenDirectTextItem,
            NonbindingSourceParameterItem nonbindingSourceParameterItem)
        {
            // A fresh list is filled for each object so that nested property values are reached
            // and one object's properties never mix with another's.
            var flattenProperties = new List<IProperty>();
            SearchHelper.PropertiesDescendantsAndSelf(graphicObject.Properties,
                flattenProperties, token);
            foreach (var property in screenDirectTextItem.Properties)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // A property matches only when its name equals a configured name and its value is
                // a StringValue containing the search text; values of other types are skipped.
                foreach (var prop in flattenProperties.Where(x =>
                    x.Name.Equals(property.PropertyName)
                    && x.Value is StringValue stringValue
                    && stringValue.Value.Contains(nonbindingSourceParameterItem
                        .NonbindingData)))
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    // The reference records the property's full name from GetFullName, so nested
                    // properties can be located, together with the whole string value.
                    var referenceItem = NonReferenceItemFactory.GetReferenceItem(
                        graphicObject as AbstractGraphicObjectModel, prop.GetFullName(),
                        (prop.Value as StringValue)?.Value ??
                        nonbindingSourceParameterItem.NonbindingData);

                    if (referenceItem != null)
                    {
                        RaiseSearchItemFound(referenceItem, _eventHandler);
                    }
                }
            }
        }
    }
}
