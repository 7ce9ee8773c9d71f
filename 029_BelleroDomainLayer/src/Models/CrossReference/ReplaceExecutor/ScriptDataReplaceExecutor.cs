/*
 * Carries out cross-reference replacement inside script operations rather than on properties,
 * which is why GetProperty returns null. For a block feedback target it loads the screen or global
 * script that owns the block. It then collects each token with the block's TokenId from the
 * flattened operation trees. Those tokens are either checked against the source path (prepare) or
 * handed to the Replacer's token overloads. GetReferenceItemTokens stores the screen and its
 * earlier loaded state for InvokeReplace to read afterwards, so it must run first in every call.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Interfaces.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class ScriptDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;
        /// <summary>
        /// _isLoaded and _screen are written by GetReferenceItemTokens and read at the end of
        /// InvokeReplace to decide whether the screen goes to AddScreenToDispose.
        /// </summary>
        private bool _isLoaded;
        private IScreenModel _screen;

        public ScriptDataReplaceExecutor(ITargetService targetService, IEventPublisher eventPublisher) : base(targetService, eventPublisher)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty(IReferenceItem referenceItem)
        {
            return null;
        }

        protected override void InvokeReplace(SourceParameterItem toBeReplacedWith, IReferenceItem referenceItem, Action<IProperty, SourceParameterItem, IReferenceItem> replaceAction, bool isPrepareReplace, bool isUndo)
        {
            Action<IReadOnlyCollection<IToken>, SourceParameterItem> tokenReplaceAction = isUndo
                ? new Action<IReadOnlyCollection<IToken>, SourceParameterItem>((t, s) => Replacer.UndoReplace(t, s))
                : new Action<IReadOnlyCollection<IToken>, SourceParameterItem>((t, s) => Replacer.Replace(t, s));
            var tokens = GetReferenceItemTokens(referenceItem);
            // A null token list means a non-replace record was already raised in
            // GetReferenceItemTokens.
            if (Replacer == null || tokens == null)
            {
                return;
            }

            // An empty list arrives here when the target is not a BlockFeedbackItem or the screen
            // has no root operations. Only a target whose item type is Block is then reported as
            // not replaceable.
            if (referenceItem.TargetItem?.ItemType == FeedbackItemType.Block && !tokens.Any())
            {
                RaiseNonReplaceRecord(referenceItem);
                return;
            }

            var sourceFullPath = referenceItem.SourceItem.SourceFullPath;
            // On undo the expression becomes sourceFullPath&Source, which the token replacers
            // split again at '&'.
            Replacer.BindingExpression = isUndo ? sourceFullPath + "&" + referenceItem.SourceItem.Source : sourceFullPath;
            if (isPrepareReplace)
            {
                PrepareTokenReplace(referenceItem, tokens, sourceFullPath);
            }
            else
            {
                tokenReplaceAction(tokens, toBeReplacedWith);
            }

            if (_screen != null && !_isLoaded && _targetService?.ScreenService != null)
            {
                AddScreenToDispose(_screen);
            }
        }

        private List<IToken> GetReferenceItemTokens(IReferenceItem referenceItem)
        {
            var tokens = new List<IToken>();
            if (!(referenceItem?.TargetItem is BlockFeedbackItem blockFeedbackItem))
            {
                return tokens;
            }

            var panelType = CommonHelper.Parse(blockFeedbackItem.PanelType);
            // The loaded state is read before GetElement, so it reflects whether the screen was
            // open before this lookup.
            _isLoaded = _targetService.ScreenService.IsLoadedAny(blockFeedbackItem.ScreenId, panelType);
            _screen = _targetService?.ScreenService?.GetElement(blockFeedbackItem.ScreenId, panelType) as IScreenModel;
            if (_screen == null)
            {
                RaiseNonReplaceRecord(referenceItem);
                return null;
            }

            // Global scripts skip the name check. Any other panel must carry exactly the target
            // name, compared ordinally.
            if (panelType != ScreenDesignItemType.GlobalScript && !_screen.Name.Equals(referenceItem.TargetName, StringComparison.Ordinal))
            {
                RaiseNonReplaceRecord(referenceItem);
                return null;
            }

            if (_screen.RootOperations == null || _screen.RootOperations.Count <= 0)
            {
                return tokens;
            }

            foreach (TokenNode rootOperation in _screen.RootOperations)
            {
                var matchedTokens = rootOperation.Flatten()
                    .Select(x => x.Token)
                    .Where(x => x?.TokenId == blockFeedbackItem.TokenId)
                    .ToList();
                if (matchedTokens.Any())
                {
                    tokens.AddRange(matchedTokens);
                }
            }

            // A block whose TokenId matches nothing on the screen is reported and yields null,
            // which stops the replacement.
            if (tokens.Count == 0)
            {
                RaiseNonReplaceRecord(referenceItem);
                return null;
            }

            return tokens;
        }

        /// <summary>
        /// Object name and property are joined with a dot, so Tank1 and Level give Tank1.Level.
        /// Without an object name the path is empty.
        /// </summary>
        private string GetSourceFullPath(IVariableToken variableToken)
        {
            var selectedObjectName = variableToken.SelectedObjectName;
            var property = variableToken.Property;
            if (string.IsNullOrEmpty(selectedObjectName))
            {
                return string.Empty;
            }

            return string.IsNullOrEmpty(property) ? selectedObjectName : selectedObjectName + "." + property;
        }

        /// <summary>
        /// Only checks the tokens and changes none of them. Each variable token whose path cannot
        /// be matched raises its own non-replace record, so one reference item can be reported more
        /// than once.
        /// </summary>
        private void PrepareTokenReplace(IReferenceItem referenceItem, List<IToken> tokens, string sourceItemSourceFullPath)
        {
            var originalSourceFullPath = sourceItemSourceFullPath;
            foreach (var token in tokens)
            {
                // The path is reset for each token because the .Value adjustment below appends to
                // it.
                sourceItemSourceFullPath = originalSourceFullPath;
                if (!(token is IVariableToken variableToken))
                {
                    continue;
                }

                var sourceFullPath = GetSourceFullPath(variableToken);
                // Variable tokens match with or without a trailing .Value. A token path of
                // Var1.Value against source Var1 turns the source into Var1.Value, and the reverse
                // case appends .Value to the token path.
                if (token is VariableVariableToken && !sourceFullPath.Equals(sourceItemSourceFullPath, StringComparison.Ordinal))
                {
                    if (sourceFullPath.EndsWith(".Value", StringComparison.Ordinal))
                    {
                        sourceItemSourceFullPath += ".Value";
                    }

                    else if (sourceItemSourceFullPath.EndsWith(".Value", StringComparison.Ordinal))
                    {
                        sourceFullPath += ".Value";
                    }
                }

                // Alarm group paths match when underscores are read as dots, so Group_A matches
                // the source Group.A.
                if (token is AlarmGroupVariableToken && sourceFullPath != null && sourceFullPath.Replace("_", ".").Equals(sourceItemSourceFullPath, StringComparison.Ordinal))
                {
                    continue;
                }

                if (token is ScreenObjectVariableToken screenObjectVariableToken)
                {
                    if (sourceFullPath.Equals(sourceItemSourceFullPath, StringComparison.Ordinal))
                    {
                        continue;
                    }

                    // A screen-object path also matches when the source path carries the token's
                    // root screen name as a prefix, as with Screen1.Button1.Text against
                    // Button1.Text.
                    if (sourceItemSourceFullPath.Equals(screenObjectVariableToken.RootScreenModel?.Name + "." + sourceFullPath, StringComparison.Ordinal))
                    {
                        continue;
                    }
                }

                if (!sourceFullPath.Equals(sourceItemSourceFullPath, StringComparison.Ordinal))
                {
                    RaiseNonReplaceRecord(referenceItem);
                }
            }
        }
    }
}
