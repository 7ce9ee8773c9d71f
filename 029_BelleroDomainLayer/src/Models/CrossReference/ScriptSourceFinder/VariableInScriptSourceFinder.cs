/*
 * Finds scripts that refer to variables matched by the search source. IsElementsMatched keeps the
 * source parameter item and source text and builds the variables dictionary. Loaded scripts are
 * then searched by testing every variable token against that dictionary. For unloaded screens, the
 * dictionary is rebuilt from the stored parameter item. Each entry is placed in
 * variableNameDictionary before its own pass, because CheckBindingSourceMatch has no other way to
 * know which entry it is testing.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.CrossReference.ScriptSourceFinder
{
    using System;
    using Bellero.DomainLayer.Helpers;
    using System.Collections.ObjectModel;
    using System.Threading;

    public class VariableInScriptSourceFinder : BaseScriptSourceFinder
    {
        private readonly ITargetService targetService;
        private string source;
        private SourceParameterItem sourceParameterItem;
        private KeyValuePair<int, string> variableNameDictionary;
        private IDictionary<int, string> variables;

        public VariableInScriptSourceFinder(ITargetService targetService, IEventPublisher eventPublisher, IList<ScreenDesignItemType> scriptStoreType)
            : base(targetService, eventPublisher, scriptStoreType)
        {
            this.targetService = targetService;
        }

        protected override void Find(ObservableCollection<TokenNode> rootOperations, SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            this.FindTokenForLoadedScripts(rootOperations, scopeItems, this.variables);
        }

        protected override void FindUnloadedScripts(IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            var data = this.GetBindingSourceValue(this.sourceParameterItem, out this.source);

            foreach (var variableToken in SearchHelper.GetVariablesMatchingPattern(this.source, data, this.targetService))
            {
                this.variableNameDictionary = variableToken;
                this.FindBindingSourceInUnloadedScreen(this.CheckBindingSourceMatch, scopeItems, token);
            }
        }

        protected override bool IsElementsMatched(SourceParameterItem sourceParameterItem)
        {
            this.sourceParameterItem = sourceParameterItem;
            var data = this.GetBindingSourceValue(sourceParameterItem, out this.source);
            this.variables = SearchHelper.GetVariablesMatchingPattern(this.source, data, this.targetService);
            // An empty dictionary means no variable fits the source, so the search stops here.
            return this.variables.Count > 0;
        }

        private bool CheckBindingSourceMatch(IBindingSource bindingSource)
        {
            return bindingSource is IVariableBindingSource variableBindingSource &&
                   SearchHelper.IsVariableNameMatching(bindingSource.ElementName, this.variableNameDictionary, this.targetService);
        }

        private void FindTokenForLoadedScripts(ObservableCollection<TokenNode> rootOperations, IEnumerable<IScopeItem> scopeItems, IDictionary<int, string> variables)
        {
            // A script with no parsed operations has no tokens and yields nothing.
            if (rootOperations == null)
            {
                return;
            }

            foreach (var operation in rootOperations)
            {
                var tokens = operation.Flatten().Select(x => x.Token).OfType<VariableVariableToken>();
                foreach (var baseToken in tokens)
                {
                    if (this.IsVariableMatching(variables, baseToken, out string name, out bool isPropertyMatchingRequired))
                    {
                        // The flag from IsVariableMatching is passed on: true for an id hit, false
                        // for a name-pattern hit.
                        this.FindSearchItemsWithScope<VariableModifiedBindingEvent, VariableRemoveBindingEvent>(name, baseToken, scopeItems, isPropertyMatchingRequired);
                    }
                }
            }
        }

        /// <summary>
        /// Tries an exact id lookup first, then confirms a hit through the variable service. An id
        /// with no variable or no full name fails. When the source uses array notation and the full
        /// name has a bracket, the token's object name must contain that full name. Only an id hit
        /// asks for property matching.
        /// </summary>
        private bool IsVariableMatching(IDictionary<int, string> variables, VariableVariableToken filterToken, out string name, out bool isPropertyMatchingRequired)
        {
            if (variables.TryGetValue(filterToken.Id, out name))
            {
                var id = this.targetService.VariableService.FindById(filterToken.Id)?.FullName;

                if (string.IsNullOrEmpty(id))
                {
                    return isPropertyMatchingRequired = false;
                }

                // When the source has array notation and the full name is "Arr[2]", a token named
                // "Arr[3]" is rejected, while one named "Arr[2].X" passes.
                if (SearchHelper.HasArrayInSource(this.source) && id.Contains("[") && !filterToken.SelectedObjectName.Contains(id))
                {
                    return isPropertyMatchingRequired = false;
                }

                return isPropertyMatchingRequired = true;
            }

            isPropertyMatchingRequired = false;

            // Each entry is tested in turn and the first match gives true; no match or an
            // empty dictionary gives false.
            foreach (var variable in variables)
            {
                // name is overwritten on each pass, so after a failed search it holds the last
                // entry tested. The caller reads it only when true is returned.
                name = variable.Value;
                if (SearchHelper.IsVariableNameMatchingInScript(filterToken.SelectedObjectName, variable, this.targetService))
                {
                    return true;
                }
            }

            return false;
        }


        public override bool IsScript => true;
    }
}
