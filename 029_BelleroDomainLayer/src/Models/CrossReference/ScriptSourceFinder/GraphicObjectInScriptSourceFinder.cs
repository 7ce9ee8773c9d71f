/*
 * Finds scripts that refer to a screen object named by the search source, in both loaded scripts
 * and unloaded screens. IsElementsMatched stores the raw source text in the source field and
 * always returns true. Find and FindUnloadedScripts both read that field, so IsElementsMatched
 * must run before them. For loaded scripts, each operation's token tree is flattened and every
 * screen object token is tested. For unloaded screens, the parsed object key and property list are
 * handed to GraphicObjectExtractionLogic as a binding source filter.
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

namespace Bellero.DomainLayer.Models.CrossReference.ScriptSourceFinder
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using Bellero.DomainLayer.Helpers;
    using System.Collections.ObjectModel;
    using System.Threading;

    internal class GraphicObjectInScriptSourceFinder : BaseScriptSourceFinder
    {
        private string source;

        public GraphicObjectInScriptSourceFinder(ITargetService targetService, IEventPublisher eventPublisher, IList<ScreenDesignItemType> scriptStoreType)
            : base(targetService, eventPublisher, scriptStoreType)
        {
        }

        protected override void Find(ObservableCollection<TokenNode> rootOperations, SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            foreach (var operation in rootOperations)
            {
                var tokens = operation.Flatten().Select(x => x.Token).OfType<ScreenObjectVariableToken>();
                foreach (var screenObjectToken in tokens)
                {
                    if (IsGraphicObjectTokenMatched(screenObjectToken, source))
                    {
                        // A match is reported under the token's property, with the object name
                        // change and object deletion event types.
                        this.FindSearchItemsWithScope<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>(screenObjectToken.Property, screenObjectToken, scopeItems);
                    }
                }
            }
        }

        protected override void FindUnloadedScripts(IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            IList<string> properties;
            var expression = GraphicObjectExtractionLogic.GetKeyAndPropertiesFromExpression(source, out properties);

            this.FindBindingSourceInUnloadedScreen(x => GraphicObjectExtractionLogic.IsGraphicalObjectMatching(x, expression, properties), scopeItems, token);
        }

        protected override bool IsElementsMatched(SourceParameterItem sourceParameterItem)
        {
            this.GetBindingSourceValue(sourceParameterItem, out this.source);
            return true;
        }

        /// <summary>
        /// The source is parsed again for each token into an object key and a property path. A key
        /// with a wildcard becomes a regex and matches only when no property path was given.
        /// Without a wildcard, the name must equal the key exactly, and any given path must equal
        /// the token's property. For example, key Button1 with properties Text and Color matches a
        /// token whose property is "Text.Color", but not one whose property is "Text".
        /// </summary>
        private bool IsGraphicObjectTokenMatched(ScreenObjectVariableToken screenObjectVariableToken, string source)
        {
            var expression = GraphicObjectExtractionLogic.GetKeyAndPropertiesFromExpression(source, out IList<string> properties);

            return SearchHelper.HasWildChar(expression)
                       ? screenObjectVariableToken.SelectedObjectName != null && Regex.IsMatch(screenObjectVariableToken.SelectedObjectName, SearchHelper.SpecialCharacters(SearchHelper.ReplaceWildcardWithValidPattern(expression))) &&
                         !properties.Any()
                       : (!properties.Any() && screenObjectVariableToken.SelectedObjectName == expression) ||
                         (screenObjectVariableToken.SelectedObjectName == expression && screenObjectVariableToken.Property == string.Join(".", properties));
        }
    }
}
