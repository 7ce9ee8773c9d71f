/*
 * Searches binding data kept for screens that are not loaded. FindBindingSourceInUnloadedScreen
 * gets the panel's unloaded binding data from the binding service, waits for screen disposal, then
 * passes each screen's entry to FindScreenBindingData, which works out each source's element name,
 * filters with the caller's predicate and builds a ScreenBindingData. IsMatchingGuid then confirms
 * that some graphic-object target uses that source and fills in target details, and
 * FindUnloadedReferenceItemWithScope reports the hit to the first unloaded-screen scope that
 * accepts it. The scope list reaches the later steps through the _scopeItems field, so
 * FindScreenBindingData needs FindBindingSourceInUnloadedScreen to have set it on the same
 * instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.GraphicObject;
using Bellero.DomainLayer.Services.Binding;

namespace Bellero.DomainLayer.Models.CrossReference
{
    public abstract class BaseUnloadedSourceFinder : BaseSearchItemFoundPublisher, ISourceFinder
    {
        #region Private Fields

        /// <summary>
        /// Publisher that FindScreenBindingData passes on to report hits; set once by the
        /// constructor.
        /// </summary>
        private readonly IEventPublisher _eventHandler;

        private readonly ITargetService _targetService;

        /// <summary>
        /// Scope list of the most recent FindBindingSourceInUnloadedScreen call on this instance,
        /// read by FindScreenBindingData instead of being passed as a parameter.
        /// </summary>
        private IReadOnlyCollection<IScopeItem> _scopeItems;

        #endregion Private Fields

        #region Public Properties
        /// <summary>
        /// Selects which graphic-object targets IsMatchingGuid accepts: script targets when true,
        /// non-script targets when false.
        /// </summary>
        public abstract bool IsScript { get; }

        #endregion Public Properties

        #region Public Methods

        public abstract void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token);

        #endregion Public Methods

        #region Protected Constructors

        protected BaseUnloadedSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
        {
            _targetService = targetService;
            _eventHandler = eventHandler;
        }

        #endregion Protected Constructors

        #region Public Methods
        /// <summary>
        /// Returns without reporting anything when the binding service is not an
        /// IBindingServiceInternal, its unloaded data is not a PanelUnloadedBindingData, the
        /// predicate is null, or WaitForScreenDispose returns false. sourceGuidKey names the
        /// SourceGuids entry that IsMatchingGuid compares, "Source" by default.
        /// </summary>
        public void FindBindingSourceInUnloadedScreen(System.Func<IBindingSource, bool> bindingSourceMatchFunc, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token, string sourceGuidKey = "Source")
        {
            if (_targetService.BindingService is not IBindingServiceInternal bindingService)
            {
                return;
            }

            if (bindingService.PanelUnloadedBindingData is not PanelUnloadedBindingData panelUnloadedBindingData)
            {
                return;
            }

            if (bindingSourceMatchFunc == null)
            {
                return;
            }

            _scopeItems = scopeItems;

            if (_targetService.ScreenService.WaitForScreenDispose())
            {
                // ToList walks a snapshot of the screen-to-sources map, so changes to the map
                // during the search do not affect this enumeration.
                foreach (var pair in panelUnloadedBindingData.BindingSourceMapper.ToList())
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    FindScreenBindingData(bindingSourceMatchFunc, pair, panelUnloadedBindingData, token, sourceGuidKey);
                }
            }
        }

        #endregion Public Methods

        #region Methods
        public void FindScreenBindingData(System.Func<IBindingSource, bool> bindingSourceMatchFunc, KeyValuePair<BindingSourceKeyValuePair, Dictionary<System.Guid, IBindingSource>> screen, PanelUnloadedBindingData panelUnloadedBinding, CancellationToken token, string sourceGuidKey)
        {
            foreach (var bindingSourcePair in screen.Value)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var bindingSourceGuid = bindingSourcePair.Key;
                var bindingSource = bindingSourcePair.Value;

                string elementName;
                // Non-graphic sources are synchronized before their name is read, under a static
                // lock shared by every finder instance, so concurrent searches run these calls one
                // at a time; a null source leaves elementName null and is skipped below.
                if (!(bindingSource is IGraphicObjectBindingSource))
                {
                    lock (_lockObject)
                    {
                        bindingSource?.Synchronize();
                        elementName = bindingSource?.ElementName;
                    }
                }
                else
                {
                    // Contains looks anywhere in the name but Remove always drops the first 11
                    // characters, the length of "[undefined]"; for example "[undefined]Pump1"
                    // becomes "Pump1". The name is kept whole only when IsUndefined is present and
                    // true.
                    if (bindingSource.SourceValue.TryGetValue("IsUndefined", out bool isUndefinedValue))
                    {
                        if (!isUndefinedValue)
                        {
                            elementName = bindingSource.ElementName.Contains("[undefined]") ? bindingSource.ElementName.Remove(0, 11) : bindingSource.ElementName;
                        }
                        else
                        {
                            elementName = bindingSource.ElementName;
                        }
                    }
                    else
                    {
                        elementName = bindingSource.ElementName.Contains("[undefined]") ? bindingSource.ElementName.Remove(0, 11) : bindingSource.ElementName;
                    }
                }

                if (bindingSource != null && bindingSourceMatchFunc.Invoke(bindingSource))
                {
                    // Id and ScreenType come from the screen's key, so each hit records which
                    // unloaded screen holds the source.
                    var bindingData = new BaseScreenContentSourceFinder.ScreenBindingData
                    {
                        Id = screen.Key.Id,
                        ScreenType = screen.Key.Name,
                        SourceGuid = bindingSourceGuid,
                        ElementName = elementName,
                        BindingSource = bindingSource
                    };

                    // IsMatchingGuid also sets TargetProperty, GraphicalObjectName, TokenId and
                    // IsScript on bindingData, so the data handed to the scope check carries the
                    // matched target's details.
                    if (IsMatchingGuid(panelUnloadedBinding.GraphicObjectTargetCollection, bindingData, sourceGuidKey, token))
                    {
                        FindUnloadedReferenceItemWithScope(_scopeItems, bindingData, _eventHandler, token);
                    }
                }
            }
        }

        /// <summary>
        /// Only IUnloadedScreenScopeItem scopes are tried; the first match gets its IsLanguageId
        /// flag set and is published, and the method returns, so each binding data yields at most
        /// one hit.
        /// </summary>
        protected void FindUnloadedReferenceItemWithScope(IReadOnlyCollection<IScopeItem> scopeItems, BaseScreenContentSourceFinder.ScreenBindingData bindingData, IEventPublisher eventHandler, CancellationToken token)
        {
            foreach (var scopeItem in scopeItems)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                if (scopeItem is IUnloadedScreenScopeItem screenScopeItem)
                {
                    var matchedReferenceItem = screenScopeItem.IsMatchSourceInScope(bindingData);
                    if (matchedReferenceItem != null)
                    {
                        matchedReferenceItem.SourceItem.IsLanguageId = IsLanguageIdBindingSource(bindingData);
                        RaiseSearchItemFound(matchedReferenceItem, eventHandler);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Walks a snapshot of targets grouped by graphic object name and, per name, takes the
        /// first target whose SourceGuids entry under sourceGuidKey equals the source's GUID. A
        /// found target whose script flag differs from IsScript is passed over and the search moves
        /// to the next name; later targets under the same name are not checked. Returns false when
        /// nothing matches or cancellation stops the loops.
        /// </summary>
        protected bool IsMatchingGuid(IReadOnlyDictionary<BindingSourceKeyValuePair, Dictionary<string, List<GraphicObjectBindingTarget>>> graphicObjectTargetCollection, BaseScreenContentSourceFinder.ScreenBindingData graphicalBindingData, string sourceGuidKey, CancellationToken token)
        {
            foreach (var inner in graphicObjectTargetCollection.ToList())
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }
                foreach (var innerpair in inner.Value)
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    var graphicalBindingTarget = innerpair.Value.FirstOrDefault(x => x.SourceGuids.TryGetValue(sourceGuidKey, out var datasourceGuid) && graphicalBindingData.SourceGuid.Equals(datasourceGuid));

                    if (graphicalBindingTarget != null)
                    {
                        // IsScript is copied onto the binding data as soon as a target with the
                        // GUID is found, even when its script flag then fails to match.
                        graphicalBindingData.IsScript = IsScript;

                        if (IsScript ? graphicalBindingTarget.IsScript : !graphicalBindingTarget.IsScript)
                        {
                            graphicalBindingData.TargetProperty = graphicalBindingTarget.TargetProperty;
                            graphicalBindingData.GraphicalObjectName = innerpair.Key;
                            graphicalBindingData.TokenId = graphicalBindingTarget.TokenId;

                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only the presence of an "IsLanguageTable" key in SourceValue counts; its value is not
        /// read.
        /// </summary>
        private bool IsLanguageIdBindingSource(BaseScreenContentSourceFinder.ScreenBindingData bindingData)
        {
            return bindingData.BindingSource != null && bindingData.BindingSource.SourceValue.ContainsKey("IsLanguageTable");
        }
        #endregion Methods
        /// <summary>
        /// Static, so one lock covers Synchronize calls from all instances and subclasses.
        /// </summary>
        private static object _lockObject = new object();
    }
}
