/*
 * Searches the shared system keypads for property values that contain the searched text.
 * FindSource takes the "SystemKeypad" entry of DirectTextJsonData, which lists keypad types and
 * the property names to check on each. For each type it finds the keypad model in the
 * SystemKeypadShared tree folder and publishes a reference item for every listed property whose
 * string value contains the text. The scope items passed in are not used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    public class DirectTextInSystemKeypadSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IEventPublisher _eventHandler;
        private readonly IScreenService _screenService;

        internal DirectTextInSystemKeypadSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
            : base(targetService)
        {
            _screenService = targetService.ScreenService;
            _eventHandler = eventHandler;
        }

        #region IReferenceFinder Implementation

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSourceParameterItem))
            {
                return;
            }
            
            // Only the first entry with this scope type is used; without one, nothing is searched.
            var directText = this.DirectTextJsonData.DirectText.FirstOrDefault(x => x.ScopeType == "SystemKeypad");

            if (directText == null)
            {
                return;
            }

            if (!(_screenService.GetTreeModel(ScreenDesignItemType.SystemKeypadShared) is IScreenFolderModel systemKeypadSharedFolder))
            {
                return;
            }
            
            foreach (PropertyObject systemKeypadDirectTextItem in directText.PropertyObject)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Takes the first child of the listed type, and only when it is a KeypadModel;
                // other types are skipped.
                if (systemKeypadSharedFolder.Children.FirstOrDefault(x => x.Type == systemKeypadDirectTextItem.Type) is KeypadModel keypadModel)
                {
                    foreach (Property property in systemKeypadDirectTextItem.Properties)
                    {
                        if (token.IsCancellationRequested)
                        {
                            // Leaves only the property loop; the check at the top of the outer
                            // loop then ends the search.
                            break;
                        }

                        var sourceValue = keypadModel.Properties[property.PropertyName].ToString();

                        // string.Contains is ordinal, so the match is case-sensitive; a value of
                        // "Enter" does not match "enter".
                        if (!sourceValue.Contains(nonbindingSourceParameterItem.NonbindingData))
                        {
                            continue;
                        }
                        
                        // One keypad can yield several results, one per matching property; a null
                        // item from the factory is not published.
                        var systemKeypadItem = NonReferenceItemFactory.GetReferenceItem(keypadModel, property.PropertyName, sourceValue);
                        
                        if (systemKeypadItem != null)
                        {
                            RaiseSearchItemFound(systemKeypadItem, _eventHandler);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
