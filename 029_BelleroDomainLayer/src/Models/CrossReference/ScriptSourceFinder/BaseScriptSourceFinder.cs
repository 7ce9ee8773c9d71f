namespace Bellero.DomainLayer.Models.CrossReference.ScriptSourceFinder
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interfaces.CrossReference;
    using Bellero.DomainLayer.Interfaces.Models.CrossReference;
    using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
    using Bellero.Logging;
    using Bellero.DomainLayer.Helpers;

    #endregion

    /// <summary>
    /// Abstract implementation for script source finder.
    /// </summary>
    /// <seealso cref="BaseUnloadedSourceFinder" />
    public abstract class BaseScriptSourceFinder : BaseUnloadedSourceFinder
    {
        #region Fields

        /// <summary>
        /// Event handler instance to raise events.
        /// </summary>
        private readonly IEventPublisher _eventHandler;

        /// <summary>
        /// This field holds the screen design items.
        /// </summary>
        private readonly IList<ScreenDesignItemType> _scriptStoreType;
        /// <summary>
        /// Maps each script store type to the routine that searches it; types with no entry are
        /// ignored by FindSource.
        /// </summary>
        private readonly IDictionary<ScreenDesignItemType, Action<SourceParameterItem, IReadOnlyCollection<IScopeItem>, CancellationToken>> _storeActionMapping;

        /// <summary>
        /// Target service of the project which needs to be used to get the screen by ids.
        /// </summary>
        private readonly ITargetService _targetService;
        /// <summary>
        /// Makes the unloaded-script scan run once per instance even when screen and object scripts
        /// both trigger it; it is never reset, so a reused instance will not scan unloaded scripts
        /// again.
        /// </summary>
        private bool _isCalledOnce;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseScriptSourceFinder" /> class.
        /// </summary>
        /// <param name="targetService">Target service of the project which needs to be used to get the screen by ids.</param>
        /// <param name="eventHandler">The event publisher.</param>
        /// <param name="scriptStoreType">Type of the script store.</param>
        internal BaseScriptSourceFinder(ITargetService targetService, IEventPublisher eventHandler, IList<ScreenDesignItemType> scriptStoreType)
            : base(targetService, eventHandler)
        {
            _targetService = targetService;
            _eventHandler = eventHandler;
            _scriptStoreType = scriptStoreType;
            // Built in the constructor because the mapped actions are instance methods bound to
            // this object.
            _storeActionMapping = CreateStoreActionMapping();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this instance is script.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is script; otherwise, <c>false</c>.
        /// </value>
        public override bool IsScript => true;

        #endregion

        #region Abstract Methods

        /// <summary>
        /// This method finds the source search string in the provided scripts.
        /// </summary>
        /// <param name="rootOperations">The root operations.</param>
        /// <param name="sourceParameterItem">The source parameter item.</param>
        /// <param name="scopeItems">The scope items.</param>
        /// <param name="token">The cancellation token.</param>
        protected abstract void Find(ObservableCollection<TokenNode> rootOperations, SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token);

        /// <summary>
        /// This method finds the source search string in the project scripts.
        /// </summary>
        /// <param name="scopeItems">The scope items.</param>
        /// <param name="token">The cancellation token.</param>
        protected abstract void FindUnloadedScripts(IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token);

        /// <summary>
        /// Determines whether [the elements are matched] [in the specified source parameter item].
        /// </summary>
        /// <param name="sourceParameterItem">The source parameter item.</param>
        /// <returns>
        ///   <c>true</c> if [the elements are matched] [in the specified source parameter item]; otherwise, <c>false</c>.
        /// </returns>
        protected abstract bool IsElementsMatched(SourceParameterItem sourceParameterItem);

        #endregion

        #region Public Methods

        /// <summary>
        /// This method finds source search string in given scopes.
        /// </summary>
        /// <param name="sourceParameterItem">The source parameter item.</param>
        /// <param name="scopeItems">Scope items.</param>
        /// <param name="token">Cancellation token.</param>
        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // Stores run in the order given by the caller; each one rebuilds the derived class's
            // match state through IsElementsMatched.
            foreach (var type in _scriptStoreType)
            {
                if (_storeActionMapping.TryGetValue(type, out var action))
                {
                    action?.Invoke(sourceParameterItem, scopeItems, token);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finds the source in the scripts inside global scripts.
        /// </summary>
        /// <param name="sourceParameterItem">The source parameter item.</param>
        /// <param name="scopeItems">The scope items.</param>
        /// <param name="token">Cancellation token.</param>
        protected void FindGlobalScriptToken(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // Global scripts live in a single element fetched with id 0 and have no
            // unloaded-script pass.
            if (!IsElementsMatched(sourceParameterItem))
            {
                return;
            }

            if (_targetService.ScreenService.GetElement(0, ScreenDesignItemType.GlobalScripts) is Models.ScreenDesign.Screen screen)
            {
                Find(screen.RootOperations, sourceParameterItem, scopeItems, token);
            }
        }

        /// <summary>
        /// Finds the source in the scripts inside objects.
        /// </summary>
        /// <param name="sourceParameterItem">The source parameter item.</param>
        /// <param name="scopeItems">The scope items.</param>
        /// <param name="token">Cancellation token.</param>
        protected void FindInContentScriptToken(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (!IsElementsMatched(sourceParameterItem))
            {
                return;
            }

            // Only scripts loaded at the moment are walked here; scripts not loaded are covered by
            // CallFindUnloadedScripts afterwards.
            var elementIds = _targetService.ScreenService.GetLoadedElementIds(ScreenDesignItemType.ObjectScripts)?.ToList();
            // Null ids means no loaded screens, and the unloaded pass is then skipped as well.
            if (elementIds == null)
            {
                return;
            }

            foreach (var id in elementIds)
            {
                if (_targetService.ScreenService.GetElement(id, ScreenDesignItemType.ObjectScripts) is Models.ScreenDesign.Screen screen)
                {
                    Find(screen.RootOperations, sourceParameterItem, scopeItems, token);
                }
            }

            // Runs after the loaded scan; the once-only flag keeps a screen-script search from
            // scanning unloaded scripts a second time.
            CallFindUnloadedScripts(scopeItems, token);
        }

        /// <summary>
        /// Finds source in scripts inside screens.
        /// </summary>
        /// <param name="sourceParameterItem">The source parameter item.</param>
        /// <param name="scopeItems">The scope items.</param>
        /// <param name="token">Cancellation token.</param>
        protected void FindInScreenScriptToken(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (!IsElementsMatched(sourceParameterItem))
            {
                return;
            }

            var elementIds = _targetService.ScreenService.GetLoadedElementIds(ScreenDesignItemType.ScreenScripts)?.ToList();
            if (elementIds == null)
            {
                return;
            }

            foreach (var id in elementIds)
            {
                if (_targetService.ScreenService.GetElement(id, ScreenDesignItemType.ScreenScripts) is Models.ScreenDesign.Screen screen)
                {
                    Find(screen.RootOperations, sourceParameterItem, scopeItems, token);
                }
            }

            CallFindUnloadedScripts(scopeItems, token);
        }

        /// <summary>
        /// Finds the search items for the given scope items.
        /// </summary>
        /// <typeparam name="T1">Type of variable token event.</typeparam>
        /// <typeparam name="T2">Type of persisted item event.</typeparam>
        /// <param name="name">Name of the property.</param>
        /// <param name="token">Object type token.</param>
        /// <param name="scopeItems">Allowed scope items.</param>
        /// <param name="isPropertyMatchedRequired">Should perform property match also.</param>
        protected void FindSearchItemsWithScope<T1, T2>(string name, VariableToken<T1, T2> token, IEnumerable<IScopeItem> scopeItems, bool isPropertyMatchedRequired = false)
            where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            // Invalid or undefined tokens are dropped before any scope is asked, so nothing is
            // reported for them.
            if (IsTokenNotValid(name, token, isPropertyMatchedRequired))
            {
                return;
            }

            foreach (var scopeItem in scopeItems)
            {
                // Only script-token scopes can report a match; other scope kinds are ignored.
                if (scopeItem is IScriptScopeItem item && item.ScopeType == TargetScope.Scripts)
                {
                    if (item.IsMatchSourceInScope(token.PropertyObject, token) is IReferenceItem referenceItem)
                    {
                        // One event is raised for each scope that returns a reference item, so one
                        // token may be reported several times.
                        RaiseSearchItemFound(referenceItem, _eventHandler);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the binding source value.
        /// </summary>
        /// <param name="sourceParameterItem">The source parameter item.</param>
        /// <param name="source">The source.</param>
        /// <returns>Binding source value.</returns>
        protected IDictionary<string, object> GetBindingSourceValue(SourceParameterItem sourceParameterItem, out string source)
        {
            // Set before any return because an out parameter must always be assigned.
            source = null;
            if (!(sourceParameterItem is BindingSourceParameterItem bindingSourceParameterItem))
            {
                return null;
            }

            if (!bindingSourceParameterItem.BindingSource.TryGetValue("Source", out source))
            {
                return null;
            }

            if (!bindingSourceParameterItem.BindingSource.TryGetValue("BindingSourceValue", out IDictionary<string, object> value))
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Determines whether [is token not valid] [the specified property].
        /// </summary>
        /// <typeparam name="T1">Type of variable token event.</typeparam>
        /// <typeparam name="T2">Type of persisted item event.</typeparam>
        /// <param name="property">The property.</param>
        /// <param name="token">The token.</param>
        /// <param name="isPropertyMatchRequired">Does property match required.</param>
        /// <returns>
        ///   <c>true</c> if [is token not valid] [the specified property]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsTokenNotValid<T1, T2>(string property, VariableToken<T1, T2> token, bool isPropertyMatchRequired)
            where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            if (token == null)
            {
                return true;
            }

            // A target holding "[undefined]" is never reported.
            if (token.Target != null && token.Target.Contains("[undefined]"))
            {
                return true;
            }

            // Without a property-match request any non-null, defined token is valid.
            if (!isPropertyMatchRequired)
            {
                return false;
            }

            return !SearchHelper.IsPropertiesMatching(property, token);
        }

        private void CallFindUnloadedScripts(IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (_isCalledOnce)
            {
                return;
            }

            _isCalledOnce = true;
            FindUnloadedScripts(scopeItems, token);
        }

        private Dictionary<ScreenDesignItemType, Action<SourceParameterItem, IReadOnlyCollection<IScopeItem>, CancellationToken>> CreateStoreActionMapping()
        {
            return new Dictionary<ScreenDesignItemType, Action<SourceParameterItem, IReadOnlyCollection<IScopeItem>, CancellationToken>>
            {
                { ScreenDesignItemType.ScreenScripts, FindInScreenScriptToken },
                { ScreenDesignItemType.ObjectScripts, FindInContentScriptToken },
                { ScreenDesignItemType.GlobalScripts, FindGlobalScriptToken }
            };
        }

        #endregion
    }
}
