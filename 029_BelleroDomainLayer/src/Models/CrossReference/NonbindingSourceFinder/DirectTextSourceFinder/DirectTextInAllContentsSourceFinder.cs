/*
 * Runs a direct-text search over every screen content by reusing one
 * DirectTextInContentIdSourceFinder for each content id the screen service returns. The delegate
 * holds state in its TargetId, which is set before each call, so the set-then-search order must be
 * kept. Two searches running at once on the same delegate would overwrite each other's target.
 */
using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     Search referenced source which defined in all screen contents.
    /// </summary>
    public class DirectTextInAllContentsSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly DirectTextInContentIdSourceFinder _directTextInContentIdSourceFinder;
        private readonly IScreenService _screenService;

        internal DirectTextInAllContentsSourceFinder(ITargetService targetService, IEventPublisher eventHandler,
            DirectTextInContentIdSourceFinder directTextInContentIdSourceFinder) : base(targetService)
        {
            _screenService = targetService.ScreenService;
            _directTextInContentIdSourceFinder = directTextInContentIdSourceFinder;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem,
            IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            foreach (var id in _screenService.GetElementIds(ScreenDesignItemType.Content))
            {
                // Cancellation is checked once per content here; the delegate checks the token
                // again while it scans inside each content.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // TargetId selects which content the delegate loads; without this assignment the
                // delegate would search the previously set id again.
                _directTextInContentIdSourceFinder.TargetId = id;
                _directTextInContentIdSourceFinder.FindSource(sourceParameterItem, scopeItems, token);
            }
        }
    }
}
