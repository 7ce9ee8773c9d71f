/*
 * Runs the direct-text script search over every visible screen design by driving one per-screen
 * finder in turn. For each id that the screen service returns for VisibleScreenDesign, it sets
 * TargetId on the shared finder and then calls its FindSource. Those two calls must stay in that
 * order, and the loop must stay sequential because the finder instance is shared across ids.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

using System.Collections.Generic;
using System.Threading;

using ScreenDesignItemType = Bellero.DomainLayer.Interface.ScreenDesignItemType;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    public class DirectTextInAllScriptInScreensSourceFinder : BaseDirectTextScriptsSourceFinder
    {
        private readonly DirectTextInScriptScreenIdSourceFinder _directTextInScriptScreenIdSourceFinder;
        private readonly IScreenService _screenService;

        internal DirectTextInAllScriptInScreensSourceFinder(ITargetService targetService, IEventPublisher eventHandler,
            DirectTextInScriptScreenIdSourceFinder directTextInScriptScreenIdSourceFinder) : base(targetService)
        {
            _screenService = targetService.ScreenService;
            _directTextInScriptScreenIdSourceFinder = directTextInScriptScreenIdSourceFinder;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // Any other parameter kind returns before ids are fetched, since only
            // NonbindingSourceParameterItem carries the text being searched.
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSourceParameterItem)) return;
            var elementIds = _screenService.GetElementIds(ScreenDesignItemType.VisibleScreenDesign);
            foreach (var id in elementIds)
            {
                // Cancellation between ids stops the walk; a cancellation inside one screen's
                // search is left to the per-screen finder, which receives the same token.
                if (token.IsCancellationRequested) return;
                _directTextInScriptScreenIdSourceFinder.TargetId = id;
                _directTextInScriptScreenIdSourceFinder.FindSource(nonbindingSourceParameterItem, scopeItems, token);
            }
        }
    }
}
