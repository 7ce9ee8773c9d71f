/*
 * Searches the global script for the searched text. FindSource fetches the global script element
 * from the screen service and, when it is a Screen, hands it with the search item, event publisher
 * and token to the base class's FindScriptSource, which does the matching and raising.
 */
using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     Search referenced source which found in global scripts.
    /// </summary>
    public class DirectTextInGlobalScriptSourceFinder : BaseDirectTextScriptsSourceFinder
    {
        private readonly IEventPublisher _eventHandler;
        private readonly IScreenService _screenService;

        internal DirectTextInGlobalScriptSourceFinder(ITargetService targetService, IEventPublisher eventHandler) :
            base(
                targetService)
        {
            _screenService = targetService.ScreenService;
            _eventHandler = eventHandler;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem,
            IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // Only non-binding search items are handled; anything else returns with no results.
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSource))
            {
                return;
            }

            // If the element is missing or is not a Screen, nothing is searched and no error is
            // raised.
            if (
                _screenService.GetElement(0, ScreenDesignItemType.GlobalScript) is Screen globalScriptElement)
            {
                FindScriptSource(globalScriptElement, nonbindingSource, _eventHandler, token);
            }
        }
    }
}
