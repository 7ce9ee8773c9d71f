/*
 * Runs the security-level search over every content element. For each id from the screen service,
 * it sets TargetId on one shared per-content finder and calls that finder's FindSource. The
 * parameter item is passed on unchecked; the per-content finder parses it and returns early, once
 * per id, on input it can't use.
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
    public class SecurityLevelInAllContentsSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly IScreenService _screenService;
        private readonly SecurityLevelInContentIdSourceFinder _securityLevelInContentIdSourceFinder;

        internal SecurityLevelInAllContentsSourceFinder(ITargetService targetService, IEventPublisher eventHandler,
            SecurityLevelInContentIdSourceFinder securityLevelInContentIdSourceFinder) : base(targetService)
        {
            _screenService = targetService.ScreenService;
            _securityLevelInContentIdSourceFinder = securityLevelInContentIdSourceFinder;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            var elementIds = _screenService.GetElementIds(ScreenDesignItemType.Content);
            foreach (var id in elementIds)
            {
                // Cancellation is checked between ids, and the same token is handed to each
                // per-content search.
                if (token.IsCancellationRequested) return;
                // TargetId must be assigned before FindSource, because the per-content finder
                // resolves the element from it. Keep the loop sequential, since the finder
                // instance is shared across ids.
                _securityLevelInContentIdSourceFinder.TargetId = id;
                _securityLevelInContentIdSourceFinder.FindSource(sourceParameterItem, scopeItems, token);
            }
        }
    }
}
