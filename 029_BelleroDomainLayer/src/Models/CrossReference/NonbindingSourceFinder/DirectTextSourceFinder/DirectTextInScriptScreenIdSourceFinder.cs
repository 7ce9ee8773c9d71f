using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     DirectTextInScriptScreenIdSourceFinder, finds ScriptScreenId in the scripts.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder.BaseDirectTextScriptsSourceFinder" />
    public class DirectTextInScriptScreenIdSourceFinder : BaseDirectTextScriptsSourceFinder
    {
        /// <summary>
        ///     The event handler
        /// </summary>
        private readonly IEventPublisher _eventHandler;

        /// <summary>
        /// Screen service used to load the target screen and release it afterward.
        /// </summary>
        private readonly IScreenService _screenService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DirectTextInScriptScreenIdSourceFinder" /> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        /// <param name="eventHandler">The event handler.</param>
        internal DirectTextInScriptScreenIdSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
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
            // Shares the screen lock with the other screen and script finders.
            lock (SearchHelper.LockObject)
            {
                if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSourceParameterItem))
                {
                    return;
                }

                // Unlike the script-content finder, this one loads the target as a Screen item
                // before searching its scripts.
                var isScreenLoaded = this._screenService.IsLoadedAny(this.TargetId, ScreenDesignItemType.Screen);
                if (!(this._screenService.GetElement(this.TargetId, ScreenDesignItemType.Screen) is Models.ScreenDesign.Screen screenInformation))
                {
                    return;
                }

                this.FindScriptSource(screenInformation, nonbindingSourceParameterItem, this._eventHandler, token);

                // Reached only when the search completes without an exception; earlier returns
                // skip it.
                this.DisposeScreen(screenInformation, isScreenLoaded);
            }
        }
    }
}
