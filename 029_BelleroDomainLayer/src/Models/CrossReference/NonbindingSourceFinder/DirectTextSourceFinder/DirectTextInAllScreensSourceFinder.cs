/*
 * Runs a direct-text search over every screen by reusing one DirectTextInScreenIdSourceFinder for
 * each screen id the screen service returns. The delegate holds state in its TargetId, which is
 * set before each call, so the set-then-search order must be kept. Two searches running at once on
 * the same delegate would overwrite each other's target.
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
    ///     Search referenced source which defined in all screens.
    /// </summary>
    public class DirectTextInAllScreensSourceFinder : BaseNonbindingSourceFinder
    {
        private readonly DirectTextInScreenIdSourceFinder _directTextInScreenIdSourceFinder;
        private readonly IScreenService _screenService;

        internal DirectTextInAllScreensSourceFinder(ITargetService targetService,
            IEventPublisher eventHandler,
            DirectTextInScreenIdSourceFinder directTextInScreenIdSourceFinder
        )
            : base(targetService)
        {
            _screenService = targetService.ScreenService;
            _directTextInScreenIdSourceFinder = directTextInScreenIdSourceFinder;
        }

        public override void FindSource(SourceParameterItem sourceParameterItem,
            IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            foreach (var id in _screenService.GetElementIds(ScreenDesignItemType.Screen))
            {
                // Cancellation is checked once per screen here; the delegate receives the same
                // token for its own checks.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // TargetId selects which screen the delegate searches; without this assignment the
                // previous screen would be searched again.
                _directTextInScreenIdSourceFinder.TargetId = id;
                _directTextInScreenIdSourceFinder.FindSource(sourceParameterItem, scopeItems, token);
            }
        }
    }
}
