/*
 * Abstract base for source finders: subclasses implement FindSource over the given scope items
 * with a cancellation token. The base supplies a reference item factory, direct-text JSON data and
 * DisposeScreen, which releases screens that a search had to load.
 */
using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder;
using Bellero.DomainLayer.Services.CrossReference;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder
{
    public abstract class BaseNonbindingSourceFinder : BaseSearchItemFoundPublisher, ISourceFinder
    {
        protected IReferenceItemFactory NonReferenceItemFactory;
        private readonly ITargetService _targetService;
        /// <summary>
        /// Loaded by the field initializer, so each instance reads it once at construction, before
        /// the constructor body runs.
        /// </summary>
        protected DirectTextJsonData DirectTextJsonData = DirectTextJsonConverterHelper.GetDirectTextJsonData();

        protected BaseNonbindingSourceFinder(ITargetService targetService)
        {
            NonReferenceItemFactory = new ReferenceItemFactory();
            _targetService = targetService;
        }

        public int TargetId { get; set; }

        public abstract void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token);

        protected void DisposeScreen(IScreen screen, bool isLoaded)
        {
            // Screens that were already loaded stay loaded; only those loaded for this search are
            // registered with the screen service as unload candidates.
            if (!isLoaded)
            {
                _targetService.ScreenService.RegisterCandidateUnload(screen);
            }
        }
    }
}
