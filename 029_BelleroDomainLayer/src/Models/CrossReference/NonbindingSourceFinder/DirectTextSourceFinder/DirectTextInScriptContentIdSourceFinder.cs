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
    ///     DirectTextInScriptContentIdSourceFinder, finds ScriptContentId in the scripts.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder.BaseDirectTextScriptsSourceFinder" />
    public class DirectTextInScriptContentIdSourceFinder : BaseDirectTextScriptsSourceFinder
    {
        /// <summary>
        ///     The event handler
        /// </summary>
        private readonly IEventPublisher _eventHandler;

        /// <summary>
        /// Screen service used to load the script element for the target and release it afterward.
        /// </summary>
        private readonly IScreenService _screenService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DirectTextInScriptContentIdSourceFinder" /> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        /// <param name="eventHandler">The event handler.</param>
        internal DirectTextInScriptContentIdSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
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
            // Shares the screen lock so script loading and disposal do not overlap with the other
            // screen finders.
            lock (SearchHelper.LockObject)
            {
                if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSourceParameterItem))
                {
                    return;
                }

                // Recorded before loading so DisposeScreen can leave an already-loaded script
                // loaded.
                var isScreenLoaded = this._screenService.IsLoadedAny(this.TargetId, ScreenDesignItemType.Script);
                // Looked up as a Script item, but only a result that is a Screen model is
                // searched; anything else returns without disposal.
                if (!(this._screenService.GetElement(this.TargetId, ScreenDesignItemType.Script) is Models.ScreenDesign.Screen screenInformation))
                {
                    return;
                }

                this.FindScriptSource(screenInformation, nonbindingSourceParameterItem, this._eventHandler, token);

                this.DisposeScreen(screenInformation, isScreenLoaded);
            }
        }
    }
}
