/*
 * Runs the security-level search over every visible screen design. For each id from the screen
 * service, it sets TargetId on one shared per-screen finder and calls that finder's FindSource.
 * The parameter item is passed on unchecked; the per-screen finder parses it and returns early,
 * once per id, on input it can't use.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

using System.Collections.Generic;
using System.Threading;

using ScreenDesignItemType = Bellero.DomainLayer.Interface.ScreenDesignItemType;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.SecurityLevelSourceFinder
{
    public class SecurityLevelInAllScreensSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IScreenService _screenService;
        private readonly SecurityLevelInScreenIdSourceFinder _securityLevelInScreenIdSourceFinder;

        internal SecurityLevelInAllScreensSourceFinder(ITargetService targetService, IEventPublisher eventHandler,
            SecurityLevelInScreenIdSourceFinder securityLevelInScreenIdSourceFinder) : base(targetService)
        {
            _screenService = targetService.ScreenService;
            _securityLevelInScreenIdSourceFinder = securityLevelInScreenIdSourceFinder;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            var elementIds = _screenService.GetElementIds(ScreenDesignItemType.VisibleScreenDesign);
            foreach (var id in elementIds)
            {
                // Cancellation is checked between ids, and the same token is handed to each
                // per-screen search.
                if (token.IsCancellationRequested) return;
                // TargetId must be assigned before FindSource, because the per-screen finder
                // resolves the element from it. Keep the loop sequential, since the finder
                // instance is shared across ids.
                _securityLevelInScreenIdSourceFinder.TargetId = id;
                _securityLevelInScreenIdSourceFinder.FindSource(sourceParameterItem, scopeItems, token);
            }
        }
    }
}
