/*
 * Finds scripts that refer to a target configuration matched by the search source.
 * IsElementsMatched fills the targets dictionary from TargetExpressionExtractionLogic and returns
 * true only when it is non-empty; both search paths read that dictionary afterwards. Unloaded
 * screens are filtered to target binding sources whose element name matches. Loaded scripts are
 * searched by splitting one target entry into a target name and a property path, then comparing
 * each target configuration token against them.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.CrossReference.ScriptSourceFinder
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading;

    public class TargetInScriptSourceFinder : BaseScriptSourceFinder
    {
        private readonly ITargetService targetService;
        private IDictionary<int, string> targets;

        internal TargetInScriptSourceFinder(ITargetService targetService, IEventPublisher eventHandler, IList<ScreenDesignItemType> scriptStoreType)
            : base(targetService, eventHandler, scriptStoreType)
        {
            this.targetService = targetService;
        }

        protected override void Find(ObservableCollection<TokenNode> rootOperations, SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            this.FindTokenForLoadedScript(rootOperations, scopeItems, this.targets);
        }

        protected override void FindUnloadedScripts(IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            this.FindBindingSourceInUnloadedScreen(this.CheckBindingSourceMatch, scopeItems, token);
        }

        protected override bool IsElementsMatched(SourceParameterItem sourceParameterItem)
        {
            var data = this.GetBindingSourceValue(sourceParameterItem, out string source);
            this.targets = TargetExpressionExtractionLogic.GetTargetMatchingPattern(source, data, this.targetService);
            return this.targets.Count > 0;
        }

        /// <summary>
        /// Chooses the property a token is reported under. Searched path "Speed" with token
        /// property "Speed" gives "Speed". An empty searched path with token property "Mode" gives
        /// "Mode", since a whole-target search covers every property. Searched path "Speed" against
        /// token property "Mode" fails. When both are empty, the match succeeds with an empty
        /// property only if the token's property is null; an empty-string property fails the last
        /// check.
        /// </summary>
        private static bool IsPropertyMatch(string propertyValue, TargetConfigurationsVariableToken filterToken, out string property)
        {
            property = string.Empty;

            // filterToken.Property may be null here; that case is handled by the last check.
            if (!propertyValue.Equals(string.Empty) && !string.IsNullOrEmpty(filterToken.Property) && filterToken.Property == propertyValue)
            {
                property = propertyValue;
                return true;
            }

            if (propertyValue.Equals(string.Empty) && !string.IsNullOrEmpty(filterToken.Property))
            {
                property = filterToken.Property;
                return true;
            }

            if (!propertyValue.Equals(string.Empty) || filterToken.Property != null)
            {
                return false;
            }

            property = propertyValue;
            return true;
        }

        /// <summary>
        /// This is the unloaded-screen filter. The binding source must be a target binding source
        /// before its element name is compared with targets.
        /// </summary>
        private bool CheckBindingSourceMatch(IBindingSource bindingSource)
        {
            return bindingSource is ITargetBindingSource targetBindingSource &&
                   TargetExpressionExtractionLogic.IsTargetNameMatching(bindingSource.ElementName, this.targets, this.targetService);
        }

        private void FindTokenForLoadedScript(ObservableCollection<TokenNode> rootOperations, IReadOnlyCollection<IScopeItem> scopeItems, IDictionary<int, string> targets)
        {
            var items = scopeItems as IScopeItem[] ?? scopeItems.ToArray();

            foreach (var operation in rootOperations)
            {
                var tokens = operation.Flatten().Select(x => x.Token).OfType<TargetConfigurationsVariableToken>();

                foreach (var baseToken in tokens)
                {
                    // Only the entry under key 1 is used; if targets has no such key, every token
                    // is skipped.
                    if (!targets.TryGetValue(1, out string value))
                    {
                        continue;
                    }

                    // Empty segments are dropped, so "Target1..Speed" splits into Target1 and
                    // Speed. The first segment must equal the token's target name exactly.
                    var splitTargetName = value?.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                    if (splitTargetName == null || baseToken.Target != splitTargetName[0])
                    {
                        continue;
                    }

                    var propertyValueFromToken = splitTargetName?.Skip(string.IsNullOrEmpty(splitTargetName[0]) ? 0 : 1).ToArray();
                    // The remaining segments are joined again as the property path.
                    // "Target1.Port.Speed" gives target Target1 and path "Port.Speed", while
                    // "Target1" alone gives an empty path.
                    var propertyValue = propertyValueFromToken.Any() ? string.Join(".", propertyValueFromToken) : string.Empty;

                    if (!TargetInScriptSourceFinder.IsPropertyMatch(propertyValue, baseToken, out string matchedProperty))
                    {
                        continue;
                    }

                    // A match is reported under the property chosen by IsPropertyMatch, with the
                    // target rename and target removal event types.
                    this.FindSearchItemsWithScope<TargetRenamedEvent, TargetRemoveBindingEvent>(matchedProperty, baseToken, items);
                }
            }
        }
    }
}
