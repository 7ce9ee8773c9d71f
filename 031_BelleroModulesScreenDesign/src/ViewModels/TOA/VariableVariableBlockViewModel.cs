/*
 * Edit-box view model for a variable block that parses the typed variable expression and splits it
 * into a Target name and a trailing Property path. Setting Value raises change notices for the
 * autocomplete candidates and filter, then parses the text against the first element of
 * CurrentScreen's descendants-and-self. It stops early on a parse error, on unfinished index
 * brackets, on an unknown variable, or on an invalid folder name. UpdateCommand works the other
 * way: it rebuilds the text from the model and raises a Value change without running the setter's
 * parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.Modules.ScreenDesign.Models;
using Bellero.SharedInterfaces.Extensions;
using Microsoft.Practices.Prism.Commands;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public sealed class VariableVariableBlockViewModel : AbstractVariableBlockViewModel<VariableModifiedBindingEvent, VariableRemoveBindingEvent>
    {
        private IScreenModel currentScreen;

        public VariableVariableBlockViewModel(AbstractToken token) : base(token)
        {
            UpdateCommand = new DelegateCommand<object>(UpdateProperty);
        }

        public IScreenModel CurrentScreen
        {
            get => currentScreen;

            set
            {
                // Both the candidate list and the filter read CurrentScreen, so the view is told
                // to fetch them again.
                SetProperty(ref currentScreen, value);
                OnPropertyChanged(() => SourceCandidates);
                OnPropertyChanged(() => FilterFunc);
            }
        }

        public string DisplayName => "Variable";

        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunc
        {
            get
            {
                // A new lambda is returned on each read. It uses FirstOrDefault, while
                // SourceCandidates and the Value setter use First.
                return (text, items) => AutoCompleteCandidateHelper.FilteringVariableFunc(text, items,
                    Model.Service, CurrentScreen.DescendantsAndSelf().FirstOrDefault());
            }
        }

        /// <summary>
        /// Recomputed on every read from the current Value.
        /// </summary>
        public IEnumerable<object> SourceCandidates =>
            AutoCompleteCandidateHelper.GetVariableSourceCandidate(Value, Model.Service,
                CurrentScreen.DescendantsAndSelf().First());

        public ICommand UpdateCommand { get; set; }

        public override string Value
        {
            get => stringValue;
            set
            {
                // 當屬性變性時, 需通知 Combobox reload object
                if (SetProperty(ref stringValue, value))
                {
                    OnPropertyChanged(() => SourceCandidates);
                    OnPropertyChanged(() => FilterFunc);
                    // Empty text clears Target and Property, but parsing still runs below.
                    if (string.IsNullOrEmpty(stringValue))
                    {
                        Target = string.Empty;
                        Property = string.Empty;
                    }
                    var parser = ExpressionParser.CreateParser();
                    var node = parser.Parse(Model.Service,
                        CurrentScreen.DescendantsAndSelf().First(),
                        stringValue.GetIndirectVariableName(Model.Service));
                    // This leaves Target and Property untouched while the text is unfinished, for
                    // example "A[" or "A[]".
                    if (parser.HasParseError(node) || IsSkipUpdate(stringValue))
                        return;

                    // 是否是使用間接變數指定方式
                    var isAssignByIndirectVar = TOAHelper.IsIndirectVariable(node);
                    // A result of -1 means no variable was found, and only a folder name may then
                    // continue.
                    var variableId = TOAHelper.GetVariableIdFromNode(Manager, node, isAssignByIndirectVar);
                    var folder = Model.Service?.VariableService?.FindFolderByName(stringValue);
                    var isFolderName = folder != null;
                    if (isFolderName && !folder.IsValidName)
                    {
                        return;
                    }
                    if (variableId == -1 && !isFolderName)
                        return;
                    var target =
                        TOAHelper.GetTargetName(Manager,
                            Model.Service?.VariableService?.FindById(variableId)?.FullName,
                            node, isAssignByIndirectVar);
                    if (string.IsNullOrEmpty(target) && !isFolderName)
                    {
                        return;
                    }

                    if (target == stringValue)
                        Property = string.Empty;
                    // A folder name becomes the Target as typed; otherwise the resolved target
                    // name is used.
                    Target = isFolderName ? stringValue : target;
                    var inputStr = stringValue;
                    // Spaces are removed from Target to match the stripped input. An empty Target
                    // becomes a single space, which a space-free input never contains, so
                    // IsInvalid holds and Property is cleared.
                    target = string.IsNullOrEmpty(Target) ? " " : Target.Replace(" ", string.Empty);
                    // For example, input "Var1 . Value" with Target "Var1" strips to "Var1.Value",
                    // contains "Var1", and GetProperty yields "Value".
                    Property = IsInvalid(inputStr, target) ? string.Empty : GetProperty(inputStr, target);
                }
            }
        }

        private IVariableService Manager => Model.Service.VariableService;

        private VariableVariableToken VariableModel => GetModel<VariableVariableToken>();

        protected override void UpdateBinding(object sender)
        {
            OnPropertyChanged(() => SourceCandidates);
        }

        /// <summary>
        /// Invalid when either string is empty or the input, with spaces removed, does not contain
        /// the target.
        /// </summary>
        private static bool IsInvalid(string inputStr, string targetStr)
        {
            return string.IsNullOrEmpty(inputStr) || string.IsNullOrEmpty(targetStr) ||
                   !inputStr.Replace(" ", string.Empty)?.Contains(targetStr) == true;
        }

        /// <summary>
        /// Empty input is not skipped. Text containing "[]", ",]" or "[," once spaces are removed,
        /// or a "[" with no "]" anywhere, is skipped.
        /// </summary>
        private static bool IsSkipUpdate(string inputStr)
        {
            if (string.IsNullOrEmpty(inputStr))
            {
                return false;
            }

            var hasIncompleteIndex = new[] { "[]", ",]", "[," }.Any(x => inputStr.Replace(" ", string.Empty).Contains(x));
            var hasOpenBracket = inputStr.Contains("[") && !inputStr.Contains("]");
            return hasIncompleteIndex || hasOpenBracket;
        }

        private string GetProperty(string inputStr, string targetStr)
        {
            // Removes the first occurrence of the target only, then takes what follows the first
            // dot.
            var stripped = inputStr.Replace(" ", string.Empty);
            var index = stripped.IndexOf(targetStr, StringComparison.Ordinal);
            var withoutTarget = index < 0 ? stripped : stripped.Remove(index, targetStr.Length);
            // With no dot left after the target is removed there is no property; otherwise every
            // leading dot is trimmed, so "..X" gives "X".
            if (withoutTarget.IndexOf('.', 0) <= -1) return string.Empty;
            return withoutTarget.TrimStart('.');
        }

        private void UpdateProperty(object sender)
        {
            // The backing field is written directly so the setter's parsing is not rerun; only the
            // Value notice is raised.
            stringValue = Model.GetTargetAndPropertyString();
            OnPropertyChanged(() => Value);
        }
    }
}
