/*
 * Combines several script finders into one. FindSource passes the same search item, scopes and
 * token to each finder in list order and stops before the next finder once cancellation is
 * requested.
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

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     Search referenced source which found in all scripts.
    /// </summary>
    public class DirectTextInAllScriptsSourceFinder : BaseDirectTextScriptsSourceFinder
    {
        /// <summary>
        /// Supplied by the caller and stored by reference; the finders run in this list's order.
        /// </summary>
        private readonly IList<BaseDirectTextScriptsSourceFinder> _directTextScriptFinders;

        internal DirectTextInAllScriptsSourceFinder(
            ITargetService targetService, IEventPublisher eventHandler,
            IList<BaseDirectTextScriptsSourceFinder> directTextScriptFinders)
            : base(targetService)
        {
            _directTextScriptFinders = directTextScriptFinders;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem,
            IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // An empty list yields no results, and all results are raised by the inner finders,
            // not by this class.
            foreach (var directTextScriptFinder in _directTextScriptFinders)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                directTextScriptFinder.FindSource(sourceParameterItem, scopeItems, token);
            }
        }
    }
}
