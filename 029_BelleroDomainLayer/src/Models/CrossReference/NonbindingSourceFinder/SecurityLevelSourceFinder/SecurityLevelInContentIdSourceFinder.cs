/*
 * Runs the shared security-level search on the single content element named by TargetId.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

using System.Collections.Generic;
using System.Threading;

using ScreenDesignItemType = Bellero.DomainLayer.Interface.ScreenDesignItemType;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.SecurityLevelSourceFinder
{
    public class SecurityLevelInContentIdSourceFinder : BaseSecurityLevelScreenContentSourceFinder
    {
        internal SecurityLevelInContentIdSourceFinder(ITargetService targetService, IEventPublisher eventHandler) : base(targetService, eventHandler) { }

        /// <summary>
        /// Fixes the item type to Content. TargetId must already be set, as
        /// SecurityLevelInAllContentsSourceFinder does before each call.
        /// </summary>
        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            FindSecurityLevelSource(sourceParameterItem, scopeItems, token, ScreenDesignItemType.Content);
        }
    }
}
