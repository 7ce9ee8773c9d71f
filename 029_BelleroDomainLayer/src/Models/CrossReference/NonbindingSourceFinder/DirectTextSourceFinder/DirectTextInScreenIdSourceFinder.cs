/*
 * Finds screen-design objects on the target screen whose text properties contain the searched
 * text. Under the lock shared through SearchHelper.LockObject, FindSource notes whether the screen
 * was already loaded and fetches the root folder. When that folder is the target and has a master
 * screen, its Label properties are checked. It then loads the target screen, checks the screen's
 * own Label properties, and for each object type in the Screen entry of the direct-text
 * configuration searches the configured properties of every object of that type in the screen's
 * tree. Each path flattens nested properties, filters them through
 * GetMatchedScreenObjectProperties and publishes one reference item per matching property, and the
 * screen goes to DisposeScreen with its earlier load state at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     DirectTextInScreenIdSourceFinder, finds ScreenId in the screens.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.BaseNonbindingSourceFinder" />
    public class DirectTextInScreenIdSourceFinder : BaseNonbindingSourceFinder
    {
        /// <summary>
        ///     The navigation property
        /// </summary>
        private const string NavigationProperty = "Label";

        /// <summary>
        ///     The event handler
        /// </summary>
        private readonly IEventPublisher _eventHandler;

        /// <summary>
        /// Screen service taken from the target service; it supplies the root screen, the target
        /// element and its load state.
        /// </summary>
        private readonly IScreenService _screenService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DirectTextInScreenIdSourceFinder" /> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        /// <param name="eventHandler">The event handler.</param>
        internal DirectTextInScreenIdSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
            : base(targetService)
        {
            this._screenService = targetService.ScreenService;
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
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSourceParameterItem))
            {
                return;
            }

            // The search runs inside the shared lock, so it cannot run at the same time as other
            // code locking SearchHelper.LockObject, such as the script finders, while screens are
            // loaded and released.
            lock (SearchHelper.LockObject)
            {
                // Read before GetElement so the state reflects the screen as it was before this
                // search touched it; DisposeScreen receives it at the end.
                var isLoaded = this._screenService.IsLoadedAny(this.TargetId, ScreenDesignItemType.Screen);

                // Only the first entry whose ScopeType is exactly Screen is used; without one the
                // method returns before the root screen or the target element is fetched.
                var screensJsonData = this.DirectTextJsonData.DirectText.FirstOrDefault(x => x.ScopeType == "Screen");
                if (screensJsonData == null)
                {
                    return;
                }

                // GetPanel locates the panel of the target within the root screen tree. Its root
                // item is used only if it is a screen folder, and a null anywhere along the way
                // leaves rootFolder null.
                var rootFolder = TreeModelHelper.GetPanel(this._screenService.GetRootScreen(), this.TargetId)?.RootItem as IScreenFolderModel;

                // The master-screen search applies only when the target itself is that root folder
                // and the folder has a master screen.
                if (rootFolder?.MasterScreen != null && rootFolder.Id == this.TargetId)
                {
                    this.FindSourceInNavigationSwitchInMasterScreen(rootFolder, nonbindingSourceParameterItem, NavigationProperty, token);
                }

                // If the target element is not a screen, the method returns here, after any
                // master-screen results have already been published.
                if (!(this._screenService.GetElement(this.TargetId, ScreenDesignItemType.Screen) is IScreen nextScreen))
                {
                    return;
                }

                // Navigation labels of the screen itself are searched before its graphic objects.
                this.FindSourceInNavigationSwitch(nextScreen, nonbindingSourceParameterItem, NavigationProperty, token);

                // The tree is materialised once, so it is walked a single time and reused for
                // every configured object type.
                var descendantsAndSelf = nextScreen.DescendantsAndSelf().ToList();
                foreach (var screenDirectTextItem in screensJsonData.PropertyObject)
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    // Objects are matched to a configuration entry by exact Type equality; an
                    // object whose type appears in several entries is searched once per entry.
                    foreach (var graphicObject in descendantsAndSelf.Where(x => x.Type == screenDirectTextItem.Type))
                    {
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }

                        this.SearchProperties(token, screenDirectTextItem, nonbindingSourceParameterItem, graphicObject);
                    }
                }

                // Cancellation only breaks the loops above, so this call is still reached after a
                // cancelled search.
                this.DisposeScreen(nextScreen, isLoaded);
            }
        }

        /// <summary>
        ///     Searches the properties.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="screenDirectTextItem">The screen direct text item.</param>
        /// <param name="nonbindingSourceParameterItem">The nonbinding source parameter item.</param>
        /// <param name="graphicObject">The graphic object.</param>
        private void SearchProperties(CancellationToken token, PropertyObject screenDirectTextItem, NonbindingSourceParameterItem nonbindingSourceParameterItem, IPropertyObject graphicObject)
        {
            // The object's nested properties are flattened once here and reused for every
            // configured property name.
            var flattenProperties = new List<IProperty>();
            SearchHelper.PropertiesDescendantsAndSelf(graphicObject.Properties, flattenProperties, token);

            foreach (var property in screenDirectTextItem.Properties)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Each configured name is matched against the flattened list, so a name listed
                // twice yields duplicate reference items.
                var filteredMatchedScreenObjectProperties = this.GetMatchedScreenObjectProperties(flattenProperties, property.PropertyName, nonbindingSourceParameterItem);

                foreach (var screenObjectProperty in filteredMatchedScreenObjectProperties)
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    // The object is passed as AbstractGraphicObjectModel, which becomes null for
                    // an object of any other type. The recorded value is the property's whole
                    // string value, not just the searched fragment, and a null result from the
                    // factory is not published.
                    var referenceItem = this.NonReferenceItemFactory.GetReferenceItem(
                        graphicObject as AbstractGraphicObjectModel,
                        screenObjectProperty.GetFullName(),
                        screenObjectProperty.Value as StringValue != null ? (screenObjectProperty.Value as StringValue)?.Value : nonbindingSourceParameterItem.NonbindingData);

                    if (referenceItem != null)
                    {
                        this.RaiseSearchItemFound(referenceItem, this._eventHandler);
                    }
                }
            }
        }

        /// <summary>
        ///     Finds the source in navigation switch.
        /// </summary>
        /// <param name="screen">The screen.</param>
        /// <param name="nonbindingSourceParameterItem">The nonbinding source parameter item.</param>
        /// <param name="property">The property.</param>
        /// <param name="token">The token.</param>
        private void FindSourceInNavigationSwitch(IScreen screen, NonbindingSourceParameterItem nonbindingSourceParameterItem, string property, CancellationToken token)
        {
            var flattenProperties = new List<IProperty>();

            // Flattening makes nested Label properties of the screen searchable too, not only its
            // top-level ones.
            SearchHelper.PropertiesDescendantsAndSelf(screen.Properties, flattenProperties, token);

            var filteredMatchedScreenObjectProperties = this.GetMatchedScreenObjectProperties(flattenProperties, property, nonbindingSourceParameterItem);

            foreach (var screenObjectProperty in filteredMatchedScreenObjectProperties)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var referenceItem = this.NonReferenceItemFactory.GetReferenceItem(
                    screen,
                    screenObjectProperty.GetFullName(),
                    screenObjectProperty.Value as StringValue != null ? (screenObjectProperty.Value as StringValue)?.Value : nonbindingSourceParameterItem.NonbindingData);

                if (referenceItem != null)
                {
                    this.RaiseSearchItemFound(referenceItem, this._eventHandler);
                }
            }
        }

        /// <summary>
        ///     Finds the source in navigation switch in master folder.
        /// </summary>
        /// <param name="screenFolder">The screen folder.</param>
        /// <param name="nonbindingSourceParameterItem">The nonbinding source parameter item.</param>
        /// <param name="property">The property.</param>
        /// <param name="token">The token.</param>
        private void FindSourceInNavigationSwitchInMasterScreen(IScreenFolderModel screenFolder, NonbindingSourceParameterItem nonbindingSourceParameterItem, string property, CancellationToken token)
        {
            var flattenProperties = new List<IProperty>();

            // The folder's properties are reached by casting it to DataModel; for a folder of
            // another type, null is passed to the helper.
            SearchHelper.PropertiesDescendantsAndSelf((screenFolder as DataModel)?.Properties, flattenProperties, token);

            var filteredMatchedScreenObjectProperties = this.GetMatchedScreenObjectProperties(flattenProperties, property, nonbindingSourceParameterItem);

            foreach (var screenObjectProperty in filteredMatchedScreenObjectProperties)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var referenceItem = this.NonReferenceItemFactory.GetReferenceItem(
                    screenFolder,
                    screenObjectProperty.GetFullName(),
                    screenObjectProperty.Value as StringValue != null ? (screenObjectProperty.Value as StringValue)?.Value : nonbindingSourceParameterItem.NonbindingData);

                if (referenceItem != null)
                {
                    this.RaiseSearchItemFound(referenceItem, this._eventHandler);
                }
            }
        }

        /// <summary>
        ///     Gets the matched screen object properties.
        /// </summary>
        /// <param name="flattenProperties">The flatten properties.</param>
        /// <param name="property">The property.</param>
        /// <param name="nonbindingSourceParameterItem">The nonbinding source parameter item.</param>
        /// <returns>IEnumerable&lt;IProperty&gt;.</returns>
        private IEnumerable<IProperty> GetMatchedScreenObjectProperties(IEnumerable<IProperty> flattenProperties, string property, NonbindingSourceParameterItem nonbindingSourceParameterItem)
        {
            // A match needs an exact, case-sensitive name and a StringValue whose text contains
            // the search text by ordinal comparison: searching Main matches a Label of MainMenu
            // but not mainmenu. The result is lazy, so it is evaluated as the caller iterates,
            // between the caller's cancellation checks.
            return flattenProperties.Where(x => x.Name.Equals(property) && x.Value is StringValue stringValue && stringValue.Value.Contains(nonbindingSourceParameterItem.NonbindingData));
        }
    }
}
